/*
 * Computes the tiles a chess-style piece may move to from a given origin, one method per piece
 * type, each returning a list of MapCoordinates. The king and queen results are built from simpler
 * movers: the king is diagonal pawn steps plus orthogonal single steps, and the queen is rook rays
 * plus bishop rays. Every candidate tile goes through IsFreeForMove, whose strictness depends on
 * playerMoves. Sliding and jumping moves add further tile checks from GameManager.ins.bm. The
 * class keeps no state between calls, so each call reads the board through GameManager.ins at that
 * moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour {

    /// <summary>
    /// Ray directions. The rook methods test only NORTH, EAST and SOUTH and treat any other value
    /// as WEST. The bishop methods treat any value other than NORTH_EAST, SOUTH_EAST and SOUTH_WEST
    /// as NORTH_WEST.
    /// </summary>
    public enum Direction
    {
        NORTH,
        NORTH_EAST,
        EAST,
        SOUTH_EAST,
        SOUTH,
        SOUTH_WEST,
        WEST,
        NORTH_WEST
    }

    /// <summary>
    /// Gives all eight neighbours, diagonals first. The diagonal and orthogonal sets are disjoint,
    /// so the combined list has no duplicates.
    /// </summary>
    public List<MapCoordinates> GetKingMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        tiles.AddRange(GetPawnMovableTiles(origin, playerMoves));
        tiles.AddRange(GetAdjacentSideMovableTiles(origin, playerMoves));

        return tiles;
    }

    /// <summary>
    /// Checks orthogonal single steps in the order east, south, west, north, keeping each one only
    /// if IsFreeForMove accepts it. No corner or void check applies here.
    /// </summary>
    public List<MapCoordinates> GetAdjacentSideMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        // compute all surrounding tiles
        MapCoordinates surroundingTile = new MapCoordinates(origin.x + 1, origin.y);
        if (IsFreeForMove(surroundingTile, playerMoves))
            tiles.Add(surroundingTile);

        surroundingTile = new MapCoordinates(origin.x, origin.y - 1);
        if (IsFreeForMove(surroundingTile, playerMoves))
            tiles.Add(surroundingTile);
        
        surroundingTile = new MapCoordinates(origin.x - 1, origin.y);
        if (IsFreeForMove(surroundingTile, playerMoves))
            tiles.Add(surroundingTile);

        surroundingTile = new MapCoordinates(origin.x, origin.y + 1);
        if (IsFreeForMove(surroundingTile, playerMoves))
            tiles.Add(surroundingTile);

        return tiles;
    }

    /// <summary>
    /// Rook rays lie on the axes and bishop rays on the diagonals, so the two lists never share a
    /// tile and neither contains the origin.
    /// </summary>
    public List<MapCoordinates> GetQueenMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        tiles.AddRange(GetRookMovableTiles(origin, playerMoves));
        tiles.AddRange(GetBishopMovableTiles(origin, playerMoves));

        return tiles;
    }

    public List<MapCoordinates> GetRookMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        GetRookMovableTilesInOneDirection(origin, tiles, Direction.NORTH, playerMoves);
        GetRookMovableTilesInOneDirection(origin, tiles, Direction.EAST, playerMoves);
        GetRookMovableTilesInOneDirection(origin, tiles, Direction.SOUTH, playerMoves);
        GetRookMovableTilesInOneDirection(origin, tiles, Direction.WEST, playerMoves);
        
        return tiles;
    }

    /// <summary>
    /// Walks outward one tile at a time and appends to the caller's list instead of returning a new
    /// one. The loop has no bound of its own: it ends only when IsFreeForMove rejects a tile or
    /// IsOverEnemyButNotSelf returns true, so termination depends on those checks rejecting tiles
    /// past the map edge.
    /// </summary>
    public void GetRookMovableTilesInOneDirection(MapCoordinates origin, List<MapCoordinates> tiles, 
        AI.Direction direction, bool playerMoves)
    {
        int nextMove = 1;
        MapCoordinates lastMove = origin;

        while (true)
        {
            MapCoordinates nextMoveCoordinates;
            if(direction == AI.Direction.NORTH)
                nextMoveCoordinates = new MapCoordinates(origin.x, origin.y + nextMove);
            else if(direction == AI.Direction.EAST)
                nextMoveCoordinates = new MapCoordinates(origin.x + nextMove, origin.y);
            else if(direction == AI.Direction.SOUTH)
                nextMoveCoordinates = new MapCoordinates(origin.x, origin.y - nextMove);  
            else
                nextMoveCoordinates = new MapCoordinates(origin.x - nextMove, origin.y);  
            // The enemy check looks at lastMove, the tile before this one, so a tile where it
            // holds is still added and only the ray beyond it is cut. For example, step 1 checks
            // (origin, origin); if T1 is added and the check on (origin, T1) is true at step 2,
            // then T1 is the last tile of the ray.
            if(IsFreeForMove(nextMoveCoordinates, playerMoves) 
                && !GameManager.ins.bm.IsOverEnemyButNotSelf(origin, lastMove))
            {
                tiles.Add(nextMoveCoordinates);
            }
            else
            {
                break;
            }
            lastMove = nextMoveCoordinates;
            nextMove++;
        }
    }

    public List<MapCoordinates> GetBishopMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        GetBishopMovableTilesInOneDirection(origin, tiles, Direction.NORTH_EAST, playerMoves);
        GetBishopMovableTilesInOneDirection(origin, tiles, Direction.SOUTH_EAST, playerMoves);
        GetBishopMovableTilesInOneDirection(origin, tiles, Direction.SOUTH_WEST, playerMoves);
        GetBishopMovableTilesInOneDirection(origin, tiles, Direction.NORTH_WEST, playerMoves);
        
        return tiles;
    }

    /// <summary>
    /// Uses the same ray walk as the rook version, plus one condition per step:
    /// IsMoveablePathToRoundTheCorner must accept the hop from lastMove to the next tile. Each hop
    /// is therefore judged from the tile just reached, not from origin.
    /// </summary>
    public void GetBishopMovableTilesInOneDirection(MapCoordinates origin, List<MapCoordinates> tiles, 
        AI.Direction direction, bool playerMoves)
    {
        int nextMove = 1;
        MapCoordinates lastMove = origin;

        while (true)
        {
            MapCoordinates nextMoveCoordinates;
            if (direction == Direction.NORTH_EAST)
                nextMoveCoordinates = new MapCoordinates(origin.x + nextMove, origin.y + nextMove);
            else if (direction == Direction.SOUTH_EAST)
                nextMoveCoordinates = new MapCoordinates(origin.x + nextMove, origin.y - nextMove);
            else if (direction == Direction.SOUTH_WEST)
                nextMoveCoordinates = new MapCoordinates(origin.x - nextMove, origin.y - nextMove);
            else
                nextMoveCoordinates = new MapCoordinates(origin.x - nextMove, origin.y + nextMove);
            if(IsFreeForMove(nextMoveCoordinates, playerMoves) 
                && GameManager.ins.bm.IsMoveablePathToRoundTheCorner(lastMove, nextMoveCoordinates) 
                && !GameManager.ins.bm.IsOverEnemyButNotSelf(origin, lastMove))
            {
                tiles.Add(nextMoveCoordinates);
            }
            else
            {
                break;
            }
            lastMove = nextMoveCoordinates;
            nextMove++;
        }
    }

    /// <summary>
    /// Tries the eight L-shaped jumps; a target is kept when it passes IsFreeForMove and
    /// IsVoidInBetween is false. Unlike the sliding pieces, no enemy or corner check is made along
    /// the way.
    /// </summary>
    public List<MapCoordinates> GetKnightMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        if (IsFreeForMove(origin.x + 2, origin.y + 1, playerMoves) 
            && !IsVoidInBetween(origin, 1, 0, 2, 0, 0, 1, 1, 1))
            tiles.Add(new MapCoordinates(origin.x + 2, origin.y + 1));
        if (IsFreeForMove(origin.x + 2, origin.y - 1, playerMoves)
            && !IsVoidInBetween(origin, 1, 0, 2, 0, 0, -1, 1, -1))
            tiles.Add(new MapCoordinates(origin.x + 2, origin.y - 1));
        if (IsFreeForMove(origin.x + 1, origin.y - 2, playerMoves)
            && !IsVoidInBetween(origin, 1, 0, 1, -1, 0, -1, 0, -2))
            tiles.Add(new MapCoordinates(origin.x + 1, origin.y - 2));
        if (IsFreeForMove(origin.x - 1, origin.y - 2, playerMoves)
            && !IsVoidInBetween(origin, -1, 0, -1, -1, 0, -1, 0, -2))
            tiles.Add(new MapCoordinates(origin.x - 1, origin.y - 2));
        if (IsFreeForMove(origin.x - 2, origin.y - 1, playerMoves)
            && !IsVoidInBetween(origin, -1, 0, -2, 0, 0, -1, -1, -1))
            tiles.Add(new MapCoordinates(origin.x - 2, origin.y - 1));
        if (IsFreeForMove(origin.x - 2, origin.y + 1, playerMoves)
            && !IsVoidInBetween(origin, -1, 0, -2, 0, 0, 1, -1, 1))
            tiles.Add(new MapCoordinates(origin.x - 2, origin.y + 1));
        if (IsFreeForMove(origin.x - 1, origin.y + 2, playerMoves)
            && !IsVoidInBetween(origin, -1, 0, -1, 1, 0, 1, 0, 2))
            tiles.Add(new MapCoordinates(origin.x - 1, origin.y + 2));
        if (IsFreeForMove(origin.x + 1, origin.y + 2, playerMoves)
            && !IsVoidInBetween(origin, 0, 1, 0, 2, 1, 0, 1, 1))
            tiles.Add(new MapCoordinates(origin.x + 1, origin.y + 2));
               
        return tiles;
    }
    /// <summary>
    /// The offsets are relative to origin and form two two-tile routes to a knight target:
    /// (x1,y1),(x2,y2) and (x3,y3),(x4,y4). A route is cut if either of its tiles is void, and the
    /// result is true only when both routes are cut. For target (+2,+1) the routes are (1,0),(2,0)
    /// and (0,1),(1,1), so a void at (2,0) alone leaves the second route open.
    /// </summary>
    private bool IsVoidInBetween(MapCoordinates origin, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
    {
        return (GameManager.ins.bm.IsVoid(origin.x + x1, origin.y + y1)
            || GameManager.ins.bm.IsVoid(origin.x + x2, origin.y + y2))
            && (GameManager.ins.bm.IsVoid(origin.x + x3, origin.y + y3)
            || GameManager.ins.bm.IsVoid(origin.x + x4, origin.y + y4));

    }
    /// <summary>
    /// Checks the four diagonal neighbours, each needing IsFreeForMove and
    /// IsMoveablePathToRoundTheCorner from origin. The method has no forward direction, so it acts
    /// as a one-step bishop.
    /// </summary>
    public List<MapCoordinates> GetPawnMovableTiles(MapCoordinates origin, bool playerMoves)
    {
        List<MapCoordinates> tiles = new List<MapCoordinates>();

        MapCoordinates next = new MapCoordinates(origin.x + 1, origin.y + 1);
        if (IsFreeForMove(next, playerMoves)  
            && GameManager.ins.bm.IsMoveablePathToRoundTheCorner(origin, next))
                tiles.Add(new MapCoordinates(origin.x + 1, origin.y + 1));

        next = new MapCoordinates(origin.x + 1, origin.y - 1);
        if (IsFreeForMove(next, playerMoves)
            && GameManager.ins.bm.IsMoveablePathToRoundTheCorner(origin, next))
                tiles.Add(new MapCoordinates(origin.x + 1, origin.y - 1));

        next = new MapCoordinates(origin.x - 1, origin.y - 1);
        if (IsFreeForMove(next, playerMoves)
            && GameManager.ins.bm.IsMoveablePathToRoundTheCorner(origin, next))
                tiles.Add(new MapCoordinates(origin.x - 1, origin.y - 1));

        next = new MapCoordinates(origin.x - 1, origin.y + 1);
        if (IsFreeForMove(next, playerMoves)
            && GameManager.ins.bm.IsMoveablePathToRoundTheCorner(origin, next))
                tiles.Add(new MapCoordinates(origin.x - 1, origin.y + 1));

        return tiles;
    }

    private bool IsFreeForMove(int x, int y, bool playerMoves)
    {
        return IsFreeForMove(new MapCoordinates(x, y), playerMoves);
    }

    /// <summary>
    /// With playerMoves true, only IsBlocked is consulted. Otherwise, tiles where IsOverEnemy or
    /// IsOverItem holds are refused as well.
    /// </summary>
    private bool IsFreeForMove(MapCoordinates target, bool playerMoves)
    {
        if (playerMoves)
        {
            return !GameManager.ins.bm.IsBlocked(target);
        }
        else
        {
            return !GameManager.ins.bm.IsBlocked(target)
                && !GameManager.ins.bm.IsOverEnemy(target)
                && !GameManager.ins.bm.IsOverItem(target);
        }
    }
}
