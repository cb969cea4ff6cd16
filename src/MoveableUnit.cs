/*
 * Moves a unit between grid cells by turning map coordinates into world positions. Each coordinate
 * is multiplied by the renderer's world-space size. SetPlayerMoveTarget only records the target.
 * MoveAndCheckEndOfMoveAnimation must then be called each frame to step toward it, while FastMove
 * jumps there at once. Either path can re-center the camera when the move ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveableUnit : MonoBehaviour 
{
	public MapCoordinates currentMapCoordinates;
	private Vector3 targetPosition = Vector2.zero;

	public bool currentlyMoving;

	/// <summary>
	/// World units per second. At 60 fps one call advances 24 / 60 = 0.4 units.
	/// </summary>
	private float moveSpeed = 24;

	private bool centerAfterMovement;

	// It returns false while the movement (animation) is still going on, true when it has ended.
	public bool MoveAndCheckEndOfMoveAnimation()
	{
		// MoveTowards lands exactly on the target once the remaining distance is within one step,
		// so this distance falls to 0 rather than hovering above Epsilon.
		float dist = (transform.position - targetPosition).sqrMagnitude;

		if(dist > float.Epsilon)
		{
			currentlyMoving = true;
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
			return false;
		}
		else
		{
			currentlyMoving = false;
			transform.position = targetPosition;

			if(centerAfterMovement == true)
			{
				// Once arrived, every further call re-centers the camera again, not just the
				// first.
				GameManager.ins.cm.CenterCameraTo(transform.position);
			}
			return true;
		}
	}

	public void SetPlayerMoveTarget(MapCoordinates targetMapCoordinates, bool centerAfterMovement)
	{
		this.currentMapCoordinates = targetMapCoordinates;

		// For example, x = 3 with a sprite 1.28 units wide gives 3.84. The target's z is always 0,
		// because a Vector2 is assigned.
		float newX = this.currentMapCoordinates.x * GetComponent<Renderer>().bounds.size.x;
		float newY = this.currentMapCoordinates.y * GetComponent<Renderer>().bounds.size.y;

		targetPosition = new Vector2(newX, newY);
		currentlyMoving = true;
		this.centerAfterMovement = centerAfterMovement;
	}

	public void FastMove(MapCoordinates targetMapCoordinates, bool centerAfterMovement)
	{
		this.currentMapCoordinates = targetMapCoordinates;
		
		float newX = this.currentMapCoordinates.x * GetComponent<Renderer>().bounds.size.x;
		float newY = this.currentMapCoordinates.y * GetComponent<Renderer>().bounds.size.y;
		
		targetPosition = new Vector2(newX, newY);
		transform.position = targetPosition;

		if(centerAfterMovement == true)
		{
			GameManager.ins.cm.CenterCameraTo(transform.position);
		}
	}
}
