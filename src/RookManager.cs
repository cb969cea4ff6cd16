/*
 * Rook enemy: gets its candidate tiles from the AI's rook query and passes them to the shared move
 * choice.
 */
using System.Collections.Generic;
public class RookManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetRookMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
