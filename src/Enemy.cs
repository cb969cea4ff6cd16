/*
 * Base class for enemy pieces. A subclass supplies its reachable tiles, and CalculateNextMove
 * takes the player's tile if it is among them, which plays the death sound and sets playerEaten.
 * Otherwise it picks a random tile, or stays put when the list is empty, then updates the board
 * and starts the move.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class Enemy : MoveableUnit
{
    public bool playerEaten;

    protected void CalculateNextMove(List<MapCoordinates> moveableTiles)
    {
        MapCoordinates nextMoveCoordinates = currentMapCoordinates;
        if (moveableTiles.Count > 0)
        {
            MapCoordinates playerUnderEnemy = GameManager.ins.player.currentMapCoordinates.SearchCoordinateFromList(moveableTiles);
            if (playerUnderEnemy != null)
            {
                GameManager.ins.am.PlayDeath();
                nextMoveCoordinates = playerUnderEnemy;
                playerEaten = true;
            }
            else
            {
                nextMoveCoordinates = moveableTiles[Random.Range(0, moveableTiles.Count)];
            }
        }

        GameManager.ins.bm.MoveEnemy(this, currentMapCoordinates, nextMoveCoordinates);

        SetPlayerMoveTarget(nextMoveCoordinates, false);
    }

    public abstract void CalculateNewTarget();
}
