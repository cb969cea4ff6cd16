/*
 * Checks the movement rules the AI computes for each chess piece on a room opened at 2,2, where
 * floor runs from 2 to 10 on both axes. Voids and placed pieces are added one at a time, and the
 * sorted set of returned tiles is compared after each change. The boolean argument decides whether
 * a tile held by a piece is a legal end point. With false, such a tile is excluded; with true, it
 * is included but nothing past it.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The piece moves of AI on an open room (tiles 2..10) with voids and pieces set in it.</summary>
public class PieceRuleTests : GameTest
{
    /// <summary>
    /// Formats tiles as "x,y" and sorts them as strings, so "10,2" comes before "2,10". Expected
    /// strings are written in that order.
    /// </summary>
    private static string Tiles(List<MapCoordinates> tiles) => string.Join(" ", tiles.Select(t => $"{t.x},{t.y}").OrderBy(t => t));

    private static void Room()
    {
        NewGame();
        OpenRoom(2, 2);
    }

    [Fact]
    public void PawnGoesDiagonallyRoundingACornerOnlyWhenOneSideIsOpenAndTheKingAddsSideSteps()
    {
        Room();
        MapCoordinates origin = new MapCoordinates(6, 6);
        // From 6,6 the pawn has exactly the four diagonals.
        Assert.Equal("5,5 5,7 7,5 7,7", Tiles(Game.ai.GetPawnMovableTiles(origin, false)));
        Void(7, 6);
        // One void beside a diagonal still leaves the corner passable through the other side.
        Assert.Equal("5,5 5,7 7,5 7,7", Tiles(Game.ai.GetPawnMovableTiles(origin, false)));
        Void(6, 7);
        // With both 7,6 and 6,7 void, the corner to 7,7 is closed. The king keeps the same
        // diagonals and adds the open straight steps 5,6 and 6,5.
        Assert.Equal("5,5 5,7 7,5", Tiles(Game.ai.GetPawnMovableTiles(origin, false)));
        Assert.Equal("5,5 5,6 5,7 6,5 7,5", Tiles(Game.ai.GetKingMovableTiles(origin, false)));
        Place(Game.em.pawnPrefab, 5, 5);
        // A pawn on 5,5 removes that tile when occupied tiles are excluded, but not when they are
        // allowed.
        Assert.Equal("5,6 5,7 6,5 7,5", Tiles(Game.ai.GetKingMovableTiles(origin, false)));
        Assert.Equal("5,5 5,6 5,7 6,5 7,5", Tiles(Game.ai.GetKingMovableTiles(origin, true)));
    }

    [Fact]
    public void KnightJumpIsRefusedOnlyWhenBothPathsHoldAVoid()
    {
        Room();
        MapCoordinates origin = new MapCoordinates(5, 5);
        // From 5,5 all eight knight jumps are open.
        Assert.Equal("3,4 3,6 4,3 4,7 6,3 6,7 7,4 7,6", Tiles(Game.ai.GetKnightMovableTiles(origin, false)));
        Void(6, 5);
        // One void on the way to 7,6 still leaves the other path, so the jump stays.
        Assert.Contains(new MapCoordinates(7, 6), Game.ai.GetKnightMovableTiles(origin, false));
        Void(6, 6);
        // With both 6,5 and 6,6 void, 7,6 is refused, while the other jumps are unchanged.
        Assert.Equal("3,4 3,6 4,3 4,7 6,3 6,7 7,4", Tiles(Game.ai.GetKnightMovableTiles(origin, false)));
        Void(3, 4);
        // A void on the landing tile 3,4 removes that jump as well.
        Assert.Equal("3,6 4,3 4,7 6,3 6,7 7,4", Tiles(Game.ai.GetKnightMovableTiles(origin, false)));
    }

    [Fact]
    public void RookRaysStopAtAVoidAndBeforeAPieceOrForThePlayerRightAfterIt()
    {
        Room();
        MapCoordinates origin = new MapCoordinates(6, 6);
        Void(9, 6);
        Place(Game.em.pawnPrefab, 6, 9);
        // The x ray stops at 8,6 before the void on 9,6, and the y ray stops at 6,8 before the
        // pawn on 6,9. The other rays run to the room edge at 2.
        Assert.Equal("2,6 3,6 4,6 5,6 6,2 6,3 6,4 6,5 6,7 6,8 7,6 8,6", Tiles(Game.ai.GetRookMovableTiles(origin, false)));
        // Allowing occupied tiles adds only the pawn's own tile 6,9, not the void.
        Assert.Equal("2,6 3,6 4,6 5,6 6,2 6,3 6,4 6,5 6,7 6,8 6,9 7,6 8,6", Tiles(Game.ai.GetRookMovableTiles(origin, true)));
    }

    [Fact]
    public void BishopRaysAlsoNeedACornerToPassAndTheQueenIsRookAndBishop()
    {
        Room();
        MapCoordinates origin = new MapCoordinates(6, 6);
        Void(8, 7);
        Void(7, 8);
        Place(Game.em.pawnPrefab, 4, 4);
        // The expected list is written ray by ray and then sorted the same way as Tiles. Voids on
        // 8,7 and 7,8 close the corner, so the 7,7 ray ends there.
        Assert.Equal("5,5 5,7 4,8 3,9 2,10 7,5 8,4 9,3 10,2 7,7".Split(' ').OrderBy(t => t),
            Tiles(Game.ai.GetBishopMovableTiles(origin, false)).Split(' '));
        // The pawn on 4,4 can be reached when occupied tiles are allowed, but the ray does not
        // continue past it to 3,3.
        Assert.Contains(new MapCoordinates(4, 4), Game.ai.GetBishopMovableTiles(origin, true));
        Assert.DoesNotContain(new MapCoordinates(3, 3), Game.ai.GetBishopMovableTiles(origin, true));
        List<MapCoordinates> queen = Game.ai.GetQueenMovableTiles(origin, false);
        // The queen's tiles equal the rook's and bishop's together, with no tile listed twice.
        Assert.Equal(Tiles(Game.ai.GetRookMovableTiles(origin, false).Concat(Game.ai.GetBishopMovableTiles(origin, false)).ToList()), Tiles(queen));
        Assert.Equal(queen.Count, queen.Distinct().Count());
    }
}
