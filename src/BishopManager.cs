/*
 * Bishop enemy: gets its candidate tiles from the AI's bishop query and passes them to the shared
 * move choice.
 */
using System.Collections.Generic;

public class BishopManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetBishopMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
