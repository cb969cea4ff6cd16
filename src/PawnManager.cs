/*
 * Pawn enemy: gets its candidate tiles from the AI's pawn query and passes them to the shared move
 * choice.
 */
using System.Collections.Generic;

public class PawnManager : Enemy
{
    public override void CalculateNewTarget()
    {
        List<MapCoordinates> tiles = GameManager.ins.ai.GetPawnMovableTiles(currentMapCoordinates, false);
        CalculateNextMove(tiles);
    }
}
