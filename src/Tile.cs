/*
 * A clickable map tile that turns a press and release into a player move. A press records the tile
 * and shows the target pointer if the tile is legal. A release over the same tile in the player
 * movement phase sets the move target and counts a move, and any pointer-up hides the pointer.
 */
using System;
using UnityEngine;

public class Tile : MonoBehaviour {

	public MapCoordinates position;
	public FloorType floorType;
	public int floorTileId;

	public enum FloorType {
		ROOM,
		CORRIDOR
	}

	void OnPointerDown() {
		ClickDown ();
	}

	void OnPointerUpAsButton() {
		ClickUp ();
	}

	void OnPointerUp() {
		HideTarget ();
	}

	private void ClickDown() {
		if (CanShowMovementTargetAndMove ()) {
			GameManager.ins.player.mouseButtonPressedDownAtTile = position;
			if (GameManager.ins.player.IsTileMovableForPlayer (position)) {
				GameManager.ins.bm.CreateOrMoveTargetPointer (position);
				GameManager.ins.bm.ShowTargetPointer ();
			}
		}
	}

	private void ClickUp() {
		if (CanShowMovementTargetAndMove ()) {
			if (GameManager.ins.currentPhase == GameManager.Phase.PLAYER_MOVEMENT_PHASE) {
				if (GameManager.ins.player.mouseButtonPressedDownAtTile.Equals (position)) {
					if (GameManager.ins.player.IsTileMovableForPlayer (position)) {
						GameManager.ins.bm.HideTargetPointer ();
						GameManager.ins.player.SetPlayerMoveTarget(position, false);
						GameManager.ins.player.moveCount += 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Blocks input while the player object is inactive or Time.timeScale is 0.
	/// </summary>
	private bool CanShowMovementTargetAndMove() {
		return GameManager.ins.player.gameObject.activeSelf && Time.timeScale > 0;
	}

	private void HideTarget() {
		GameManager.ins.bm.HideTargetPointer ();
	}
}
