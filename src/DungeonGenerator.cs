/*
 * Builds a random room-and-corridor map in a three-layer int array, where the floor layer holds
 * empty, room floor or corridor and the items layer holds a teleport or the exit. GenerateDungeon
 * sizes an empty square map, then places each room beside a randomly chosen earlier room center. A
 * spot is rejected if it would overlap anything or come near the map edge. Each accepted room is
 * filled in, may get a teleport, and is joined to the chosen center by an L-shaped corridor.
 * Afterwards the map is cropped to its occupied part plus a margin, a start is picked near the
 * origin, an exit is optionally picked far from it, and free room floor is counted. The methods
 * share their working state through the instance fields at the end of the class, above all the map
 * inside generatedDungeon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DungeonGenerator
{
    /// <summary>
    /// NONE marks an empty cell in both layers.
    /// </summary>
    public const int NONE = 0;
    public const int TILE_FLOOR = 1;
    public const int TILE_CORRIDOR = 2;
    /// <summary>
    /// The item values reuse the numbers 1 and 2 from the floor values, so a value only has meaning
    /// together with the layer index it was read from.
    /// </summary>
    public const int TILE_TELEPORT = 1;
    public const int TILE_EXIT = 2;
    /// <summary>
    /// Layer indexes into the third array dimension; DIMENSIONS allocates three layers, but this
    /// class only writes layers 0 and 1.
    /// </summary>
    public const int DIMENSION_FLOOR = 0;
    public const int DIMENSION_ITEMS = 1;
    public const int DIMENSIONS = 3;

    /// <summary>
    /// Returns null if any room can't be placed, so callers must handle a null dungeon; otherwise
    /// returns the cropped map with start position, optional exit and free-floor count filled in.
    /// </summary>
    public GeneratedDungeon GenerateDungeon(int numberOfRooms, int maxRoomSideLength, int minRoomSideLength,
        int minRoomMargin, int maxRoomMargin, int corridorMinSize, int corridorMaxSize, int teleportProbability,
        bool hasStairsDown, MenuGameMode.GameMode gameMode)
    {
        int mapSize = CreateEmptyMap(numberOfRooms, maxRoomSideLength, maxRoomMargin);
        previousCenterX = mapSize/2;
        previousCenterY = mapSize/2;
        int currentCenterX = previousCenterX;
        int currentCenterY = previousCenterY;
        int numberOfTries = 0;
        for (int roomNumber = 0; roomNumber < numberOfRooms; roomNumber++)
        {
            // Random.Range on ints excludes the upper bound, so with min 3 and max 7 the side is 3
            // to 6 and maxRoomSideLength itself never occurs.
            int sideLength = Random.Range(minRoomSideLength, maxRoomSideLength);
            // The distance between centers is the margin plus half of each side, rounded up, so on
            // the main axis the edges stay at least the margin apart. Example: previousRoomSide 5,
            // new side 4, minRoomMargin 2 gives 2+3+2 = 7. previousRoomSide is the side of the
            // most recently placed room.
            int minDistance = minRoomMargin + Mathf.CeilToInt(previousRoomSide/2f) + Mathf.CeilToInt(sideLength/2f);
            int maxDistance = maxRoomMargin + Mathf.CeilToInt(previousRoomSide/2f) + Mathf.CeilToInt(sideLength/2f);
            while (true)
            {
                // One axis gets an offset of at least minDistance and the other any offset from 0
                // to maxDistance, each with a random sign, so the new room lands to one side of
                // its neighbour; new offsets are drawn on every retry.
                int deltaX = Random.Range(minDistance, maxDistance + 1)*MathUtils.RandomSign();
                int deltaY = Random.Range(0, maxDistance + 1)*MathUtils.RandomSign();
                // it will randomly swap X and Y above
                if (MathUtils.RandomSign()>0)
                {
                    deltaX = Random.Range(0, maxDistance+1)*MathUtils.RandomSign();
                    deltaY = Random.Range(minDistance, maxDistance+1)*MathUtils.RandomSign();
                }
                    
                // choose center for room as (randomCenterOfExistantRoom + deltaX + deltaY)
                if (centers.Count > 0)
                {
                    // Any earlier center can be the anchor, not just the last one, which lets the
                    // layout branch; the anchor becomes the previous center so the corridor later
                    // connects back to it.
                    MapCoordinates previousCenterOfRoom = centers[Random.Range(0, centers.Count)];
                    currentCenterX = previousCenterOfRoom.x + deltaX;
                    currentCenterY = previousCenterOfRoom.y + deltaY;
                    previousCenterX = previousCenterOfRoom.x;
                    previousCenterY = previousCenterOfRoom.y;
                }
                    
                // The test square is the room grown by minRoomMargin on every side, because
                // (side+2m)/2 equals side/2+m. Example: side 5 and margin 2 give a 9x9 check. Any
                // non-empty cell in it, corridor included, rejects the spot.
                int checkSize = sideLength + minRoomMargin*2;
                if (!IsIntersectingOrOut(currentCenterX, currentCenterY, checkSize))
                {
                    centers.Add(new MapCoordinates(currentCenterX, currentCenterY));
                    break;
                }
                    
                // too many collisions, maze is full with rooms
                if (numberOfTries > 100)
                {
                    // The check runs before the counter is incremented, so a room is given up
                    // after 102 failed attempts.
                    return null;
                }
                // try next move as we have collision
                numberOfTries++;
            }
            // The retry budget is per room, so earlier rooms' failures don't count against the
            // next one.
            numberOfTries = 0;
            // now create room
            GenerateRoom(currentCenterX, currentCenterY, sideLength, TILE_FLOOR, teleportProbability);
            // generate corridors
            GenerateCorridors(currentCenterX, currentCenterY, corridorMinSize, corridorMaxSize);
            // For the first room, previous and current centers are both the map middle, so its
            // corridor is only a short stub around the center.
            previousCenterX = currentCenterX;
            previousCenterY = currentCenterY;
            previousRoomSide = sideLength;
        }
        // Cropping shifts all coordinates by the crop offset, so the start and exit below are
        // chosen in the new coordinates, while the centers list keeps the old ones.
        generatedDungeon.map = GetMinimumSubArrayOf2DPartOfArray(generatedDungeon.map, 2);
        // set player starting position as close as it can be to the map origin
        SetPlayersStartingPosition();
        // ASSASSIN mode never gets an exit, whatever hasStairsDown says.
        if (hasStairsDown && gameMode != MenuGameMode.GameMode.ASSASSIN)
        {
            SetExit();
        }
        // Counted last, so a floor tile holding the exit or a teleport is already excluded.
        CalculateFreeFloorTiles();
        return generatedDungeon;
    }

    /// <summary>
    ///     Return 2D array which is as big as needed to hold all given tiles (floor, corridor) plus some margin.
    /// </summary>
    /// <returns>The minimum sub array of the 2D part of the array.</returns>
    /// <param name="map">Map.</param>
    /// <param name="margin">Margin.</param>
    private int[,,] GetMinimumSubArrayOf2DPartOfArray(int[,,] map, int margin)
    {
        // MapLimits collects the minimum and maximum x and y of every non-empty floor cell, giving
        // the bounding box to keep.
        MapLimits mapLimits = new MapLimits();
        for (int x = 0; x < map.GetLength(0); x++)
        {
            for (int y = 0; y < map.GetLength(1); y++)
            {
                if (map[x, y, DIMENSION_FLOOR] != NONE)
                {
                    // this updates limits inside
                    mapLimits.UpdateMapLimits(x, y, 0, 0);
                }
            }
        }
                
        // The span is inclusive, hence the +1. Example: xMin 10, xMax 30, margin 2 gives width 25;
        // cells 10..30 go to columns 2..22, leaving columns 0–1 and 23–24 empty.
        int newMapWidth = mapLimits.xMapMax - mapLimits.xMapMin + 2* margin + 1;
        int newMapHeigth = mapLimits.yMapMax - mapLimits.yMapMin + 2* margin + 1;
                
        // Only the floor and items layers are copied; the third layer of the new map stays zero.
        int[,,] newMap = new int[newMapWidth, newMapHeigth, DIMENSIONS];
        int newMapX = margin;
        int newMapY = margin;
        for (int x = mapLimits.xMapMin; x <= mapLimits.xMapMax; x++)
        {
            for (int y = mapLimits.yMapMin; y <= mapLimits.yMapMax; y++)
            {
                newMap[newMapX, newMapY, DIMENSION_FLOOR] = map[x, y, DIMENSION_FLOOR];
                newMap[newMapX, newMapY, DIMENSION_ITEMS] = map[x, y, DIMENSION_ITEMS];
                newMapY++;
            }
            // Y restarts at the margin for every new column so the copied block keeps its shape.
            newMapY = margin;
            newMapX++;
        }
                
        return newMap;
    }

    /// <summary>
    ///     Creates the empty map and fill it with TILE_NONE
    /// </summary>
    /// <param name="numberOfRooms"></param>
    /// <param name="maxRoomSideLength"></param>
    /// <param name="maxRoomMargin"></param>
    /// <returns>Creates the empty map and fill it with TILE_NONE</returns>
    private int CreateEmptyMap(int numberOfRooms, int maxRoomSideLength, int maxRoomMargin)
    {
        // rough estimate for empty square slots where we can put room center point + some more for corridors
        int maxIncreaseForSquareRoom = maxRoomSideLength + maxRoomMargin + 2;
        // Allots a square cell per room, sized by the largest room plus margin plus 2, and scales
        // the total side by 1.5. Example: 10 rooms, max side 7, max margin 3 gives 12*12*10 =
        // 1440, √1440 ≈ 37, and 37*1.5 truncates to 55.
        int mapSize = (int) ((int) Math.Sqrt(maxIncreaseForSquareRoom*maxIncreaseForSquareRoom*numberOfRooms)*1.5);
        // Small inputs are raised to a 50x50 map.
        if (mapSize < 50)
        {
            mapSize = 50;
        }
        generatedDungeon.map = new int[mapSize, mapSize, DIMENSIONS];
        return mapSize;
    }

    /// <summary>
    ///     This method tests if the possible room would intersect with existing rooms or is out of map
    /// </summary>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <param name="sideLength"></param>
    /// <returns></returns>
    private bool IsIntersectingOrOut(int centerX, int centerY, int sideLength)
    {
        // The square starts at center minus half the side. Odd sides are centered (side 5 at 10
        // covers 8..12), but even sides reach one cell less past the center (side 4 at 10 covers
        // 8..11).
        int xStart = centerX - sideLength/2;
        int yStart = centerY - sideLength/2;
        for (int xOffset = xStart; xOffset < xStart + sideLength; xOffset++)
        {
            for (int yOffset = yStart; yOffset < yStart + sideLength; yOffset++)
            {
                // With mapVoidMargin 3, the first three and last three rows and columns are off
                // limits to rooms and their margins.
                if (xOffset < mapVoidMargin || yOffset < mapVoidMargin ||
                    xOffset >= generatedDungeon.map.GetLength(0) - mapVoidMargin ||
                    yOffset >= generatedDungeon.map.GetLength(1) - mapVoidMargin)
                {
                    return true;
                }
                if (generatedDungeon.map[xOffset, yOffset, DIMENSION_FLOOR] != NONE)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the floor without checking, which relies on IsIntersectingOrOut having confirmed that
    /// the whole grown square is empty.
    /// </summary>
    private void GenerateRoom(int centerX, int centerY, int sideLength, int floorTile, int teleportProbability)
    {        
        // first generate basic room
        int xStart = centerX - sideLength/2;
        int yStart = centerY - sideLength/2;
        for (int xOffset = xStart; xOffset < xStart + sideLength; xOffset++)
        {
            for (int yOffset = yStart; yOffset < yStart + sideLength; yOffset++)
            {
                generatedDungeon.map[xOffset, yOffset, DIMENSION_FLOOR] = TILE_FLOOR;
            }
        }

        // genereta teleport
        GenerateTeleport(centerX, centerY, sideLength, teleportProbability);
    }

    private void GenerateTeleport(int centerX, int centerY, int sideLength, int probability)
    {
        // The roll is 0 to 100 inclusive and passes when it is at most probability; with 30, the
        // rolls 0 through 30 pass, 31 of 101 values.
        int randomValue = Random.Range(0, 101);
        if (randomValue <= probability)
        {
            // The candidate range runs from two cells before the room's first row and column up to
            // its last ones. Cells that aren't room floor fail the check and only cost a try.
            int xStart = centerX - sideLength/2 - 2;
            int yStart = centerY - sideLength/2 - 2;
            int numberOfTries = 0;
            while (true)
            {
                int rndX = Random.Range(xStart, xStart + sideLength + 2);
                int rndY = Random.Range(yStart, yStart + sideLength + 2);
                // Needing all 8 neighbours to be room floor keeps teleports off room edges, so a
                // room narrower than 3 can never get one.
                if (IsFloorAroundClear(rndX, rndY, 1, 8))
                {
                    generatedDungeon.map[rndX, rndY, DIMENSION_ITEMS] = TILE_TELEPORT;
                    break;
                }

                // After 102 failed tries the room simply gets no teleport.
                if(numberOfTries > 100)
                {
                    break;
                }

                numberOfTries++;
            }
        }
    }

    /// <summary>
    ///     checks that
    ///     a) the tile itself is TILE_FLOOR without any item on it (TILE_NONE at DIMENSION_ITEMS)
    ///     b) at least minClearTiles surrounding tiles within radius are TILE_FLOOR
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radius"></param>
    /// <param name="minClearTiles"></param>
    /// <returns></returns>
    private bool IsFloorAroundClear(int x, int y, int radius, int minClearTiles)
    {
        return IsFloorAroundClear(new MapCoordinates(x, y), radius, minClearTiles);
    }

    private bool IsFloorAroundClear(MapCoordinates origin, int radius, int minClearTiles)
    {
        // The tile itself must be room floor, not corridor, and must have no item.
        if (generatedDungeon.map[origin.x, origin.y, DIMENSION_FLOOR] != TILE_FLOOR || generatedDungeon.map[origin.x, origin.y, DIMENSION_ITEMS] != NONE)
        {
            return false;
        }

        int numberOfClearFloorTiles = 0;
        for (int x = origin.x - radius; x <= origin.x + radius; x++)
        {
            for (int y = origin.y - radius; y <= origin.y + radius; y++)
            {
                if (x != origin.x || y != origin.y)
                {
                    // Neighbours outside the map, and corridor neighbours, don't count toward the
                    // total but don't fail the check either. A radius of 1 scans the 8 surrounding
                    // cells.
                    if (IsInsideMap(x, y) && generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_FLOOR)
                    {
                        numberOfClearFloorTiles++;
                    }
                }
            }
        }

        if (numberOfClearFloorTiles >= minClearTiles)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool IsInsideMap(int x, int y)
    {
        return x >= 0 && y >= 0 && x < generatedDungeon.map.GetLength(0) && y < generatedDungeon.map.GetLength(1);
    }

    private void GenerateCorridors(int centerX, int centerY, int minSize, int maxSize)
    {        
        // no corridors without a previous room center
        if (previousCenterX <= 0 && previousCenterY <= 0)
        {
            return;
        }
        else
        {
            // The corridor width is drawn inclusive of both bounds; the direction roll is 1 or 2.
            int corridorSize = Random.Range(minSize, maxSize + 1);
            int randomDirection = Random.Range(1, 3);
            if (randomDirection == 1)
            {
                // The L runs horizontally along the current room's row to the previous column,
                // then vertically along the previous column to the previous row. Both legs only
                // paint empty cells, so the branch order only changes which leg gets which random
                // overshoot.
                GenerateHorizontalCorridor(centerX, centerY, previousCenterX, corridorSize);
                GenerateVerticalCorridor(previousCenterX, centerY, previousCenterY, corridorSize);
            }
            else
            {
                GenerateVerticalCorridor(previousCenterX, centerY, previousCenterY, corridorSize);
                GenerateHorizontalCorridor(centerX, centerY, previousCenterX, corridorSize);
            }
        }
    }

    private void GenerateHorizontalCorridor(int x1, int defaultY, int x2, int corridorSize)
    {
        // The leg reaches past the previous center's column by half the width plus 0 or 1, so it
        // overlaps the vertical leg that runs along that column. Example: x1 20, x2 10, width 3,
        // margin 1 gives columns 8..20.
        int randomMargin = Random.Range(0, 2);
        int start = x1;
        int end = x2;
        if (x1 > x2)
        {
            start = x2;
            end = x1;
            start = start - (int) (corridorSize/2f) - randomMargin;
        }
        else
        {
            end = end + (int) (corridorSize/2f) + randomMargin;
        }
        for (int x = start; x <= end; x++)
        {
            // The thickness grows toward larger y from the room's center row.
            for (int j = defaultY; j < defaultY + corridorSize; j++)
            {
                // Existing floor or corridor is never overwritten, and cells outside the map are
                // skipped.
                if (IsInsideMap(x, j) && generatedDungeon.map[x, j, DIMENSION_FLOOR] == NONE)
                {
                    generatedDungeon.map[x, j, DIMENSION_FLOOR] = TILE_CORRIDOR;
                }
            }
        }
    }

    private void GenerateVerticalCorridor(int defaultX, int y1, int y2, int corridorSize)
    {
        // The overshoot goes past the current room's row, where the horizontal leg lies. Example:
        // y1 5, y2 15, width 4, margin 0 gives rows 3..15 in columns previousX..previousX+3.
        int randomMargin = Random.Range(0, 2);
        int start = y1;
        int end = y2;
        if (y1 > y2)
        {
            start = y2;
            end = y1;
            end = end + (int) (corridorSize/2f) + randomMargin;
        }
        else
        {
            start = start - (int) (corridorSize/2f) - randomMargin;
        }
        for (int y = start; y <= end; y++)
        {
            for (int x = defaultX; x < defaultX + corridorSize; x++)
            {
                if (IsInsideMap(x, y) && generatedDungeon.map[x, y, DIMENSION_FLOOR] == NONE)
                {
                    generatedDungeon.map[x, y, DIMENSION_FLOOR] = TILE_CORRIDOR;                        
                }
            }
        }
    }

    private void CalculateFreeFloorTiles()
    {
        int numberOfFreeFloors = 0;
        for (int x = 0; x < generatedDungeon.map.GetLength(0); x++)
        {
            for (int y = 0; y < generatedDungeon.map.GetLength(1); y++)
            {
                // Only room floor without an item counts; corridors never do.
                if (generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_FLOOR && generatedDungeon.map[x, y, DIMENSION_ITEMS] == NONE)
                {
                    numberOfFreeFloors++;
                }
            }
        }
        generatedDungeon.freeFloorTiles = numberOfFreeFloors;
    }

    /// <summary>
    ///     Trying to find a free start position close to the map origin: first within 20% of the dungeon diagonal,
    ///     widening the search by another 20% after each round of tries
    /// </summary>
    private void SetPlayersStartingPosition()
    {
        // MapUtils.Length gives the map's extent from its origin to its far corner. A fifth of it,
        // rounded up, is both the starting radius and the step. Example: 60 gives limits of 12,
        // then 24, then 36, with 50 random samples per round.
        int mapDiagonalLength = generatedDungeon.GetMapDiagonalLength();
        int minDiagonalTilesLength = Mathf.CeilToInt(mapDiagonalLength*0.2f);
        int minTilesLeft = minDiagonalTilesLength;
        while(true)
        {
            for(int i = 0; i < 50; i++)
            {
                int x = Random.Range(0, generatedDungeon.map.GetLength(0));
                int y = Random.Range(0, generatedDungeon.map.GetLength(1));
                if (generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_FLOOR || generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_CORRIDOR)
                {
                    // IsFloorAroundClear also requires the tile itself to be room floor, so
                    // corridor tiles accepted by the previous test are rejected here; at least 3
                    // of the 8 neighbours must be room floor.
                    if (generatedDungeon.map[x, y, DIMENSION_ITEMS] == NONE  && IsFloorAroundClear(x, y, 1, 3))
                    {
                        int distance = MapUtils.Length(0, 0, x, y);
                        if (distance <= minTilesLeft)
                        {
                            // The existing coordinate object is updated in place rather than
                            // replaced.
                            generatedDungeon.playerStartingPosition.x = x;
                            generatedDungeon.playerStartingPosition.y = y;
                            return;
                        }
                    }
                }
            }
            minTilesLeft += minDiagonalTilesLength;
        }
    }

    /// <summary>
    ///     Set exit somewhere as far away of the player as possible
    /// </summary>
    private void SetExit()
    {
        int mapDiagonalLength = generatedDungeon.GetMapDiagonalLength();
        int minDiagonalTilesLength = Mathf.CeilToInt(mapDiagonalLength*0.2f);
        // The required distance from the start begins at the extent minus a fifth and drops by a
        // fifth each round of 50 samples. Example: 60 gives 48, then 36, then 24. Distances are
        // measured from playerStartingPosition, so this must run after SetPlayersStartingPosition.
        int minTilesLeft = mapDiagonalLength - minDiagonalTilesLength;
        while(true)
        {
            for(int i = 0; i < 50; i++)
            {
                int x = Random.Range(0, generatedDungeon.map.GetLength(0));
                int y = Random.Range(0, generatedDungeon.map.GetLength(1));
                if (generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_FLOOR || generatedDungeon.map[x, y, DIMENSION_FLOOR] == TILE_CORRIDOR)
                {
                    // The exit needs at least 5 room-floor neighbours and an empty items cell, so
                    // it never shares a tile with a teleport.
                    if (generatedDungeon.map[x, y, DIMENSION_ITEMS] == NONE  && IsFloorAroundClear(x, y, 1, 5))
                    {
                        int distance = MapUtils.Length(generatedDungeon.playerStartingPosition, new MapCoordinates(x, y));
                        if (distance >= minTilesLeft)
                        {
                            generatedDungeon.map[x, y, DIMENSION_ITEMS] = TILE_EXIT;
                            return;
                        }
                    }
                }
            }
            minTilesLeft -= minDiagonalTilesLength;
        }
    }

    /// <summary>
    /// The center that the next corridor connects to; it is overwritten with the chosen anchor on
    /// each placement attempt.
    /// </summary>
    private int previousCenterX;
    private int previousCenterY;
    private GeneratedDungeon generatedDungeon = new GeneratedDungeon();
    /// <summary>
    /// Centers of all placed rooms, kept in coordinates from before the crop.
    /// </summary>
    private List<MapCoordinates> centers = new List<MapCoordinates>();
    private int mapVoidMargin = 3;
    /// <summary>
    /// Starts at 1 and is only read for rooms after the first, where it holds the last placed
    /// room's side.
    /// </summary>
    private int previousRoomSide = 1;
}
