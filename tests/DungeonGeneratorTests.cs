/*
 * Checks the dungeon generator's map over fixed seeds, reseeding UnityEngine.Random before each
 * GenerateDungeon call so that each run gives the same layout. Layer 0 of the map holds the floor
 * and layer 1 what stands on it. The tests check the two-tile void border, the player's start on
 * an empty floor tile, the free-floor count, the teleports, and when stairs appear.
 */
using Xunit;

public class DungeonGeneratorTests
{
    private static GeneratedDungeon Generate(int seed, bool stairs, MenuGameMode.GameMode mode)
    {
        UnityEngine.Random.InitState(seed);
        // Hard's second level: 32 rooms of sides 1 to 5, corridors 1 to 2, teleports in every room.
        return new DungeonGenerator().GenerateDungeon(32, 5, 1, 0, 1, 1, 2, 100, stairs, mode);
    }

    /// <summary>
    /// Counts the cells whose value on the given layer matches. On layer 0 a cell must also have
    /// NONE on layer 1, so a floor tile under a teleport or exit is left out, which is what lets
    /// the count be compared with freeFloorTiles.
    /// </summary>
    private static int Count(GeneratedDungeon dungeon, int layer, int value)
    {
        int count = 0;
        for (int x = 0; x < dungeon.map.GetLength(0); x++)
            for (int y = 0; y < dungeon.map.GetLength(1); y++)
                if (dungeon.map[x, y, layer] == value && (layer == 1 || dungeon.map[x, y, 1] == DungeonGenerator.NONE))
                    count++;
        return count;
    }

    [Fact]
    public void FloorKeepsAVoidMarginAndThePlayerStartsOnAFreeRoomTile()
    {
        for (int seed = 0; seed < 20; seed++)
        {
            GeneratedDungeon dungeon = Generate(seed, true, MenuGameMode.GameMode.RUN);
            int width = dungeon.map.GetLength(0), height = dungeon.map.GetLength(1);
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    if (x < 2 || y < 2 || x >= width - 2 || y >= height - 2)
                        Assert.Equal(DungeonGenerator.NONE, dungeon.map[x, y, 0]);
            MapCoordinates start = dungeon.playerStartingPosition;
            Assert.Equal(DungeonGenerator.TILE_FLOOR, dungeon.map[start.x, start.y, 0]);
            Assert.Equal(DungeonGenerator.NONE, dungeon.map[start.x, start.y, 1]);
            Assert.Equal(Count(dungeon, 0, DungeonGenerator.TILE_FLOOR), dungeon.freeFloorTiles);
            Assert.True(Count(dungeon, 1, DungeonGenerator.TILE_TELEPORT) > 0);
        }
        // Very Hard's fourth level: corridors up to 8 wide, on this seed one beside the map's edge.
        UnityEngine.Random.InitState(162);
        Assert.NotNull(new DungeonGenerator().GenerateDungeon(12, 10, 3, 1, 6, 1, 8, 40, true, MenuGameMode.GameMode.RUN));
    }

    [Fact]
    public void StairsOnlyWhenAskedAndNeverInAssassin()
    {
        Assert.Equal(1, Count(Generate(1, true, MenuGameMode.GameMode.BLITZ), 1, DungeonGenerator.TILE_EXIT));
        Assert.Equal(0, Count(Generate(1, false, MenuGameMode.GameMode.RUN), 1, DungeonGenerator.TILE_EXIT));
        Assert.Equal(0, Count(Generate(1, true, MenuGameMode.GameMode.ASSASSIN), 1, DungeonGenerator.TILE_EXIT));
    }
}
