/*
 * Knight enemy: gets its candidate tiles from the AI's knight query and passes them to the shared
 * move choice.
 */
using System.Collections.Generic;

public class KnightManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetKnightMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
