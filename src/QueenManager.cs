/*
 * Queen enemy: gets its candidate tiles from the AI's queen query and passes them to the shared
 * move choice.
 */
using System.Collections.Generic;

public class QueenManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetQueenMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
