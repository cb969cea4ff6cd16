/*
 * King enemy: gets its candidate tiles from the AI's king query and passes them to the shared move
 * choice.
 */
using System.Collections.Generic;

public class KingManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetKingMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
