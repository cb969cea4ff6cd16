public class GeneratedDungeon
{
    public int[,,] map;
    public int freeFloorTiles;
    public MapCoordinates playerStartingPosition = new MapCoordinates(0, 0);

    /// <summary>
    ///     Find map dimensions (length and width) of diagonal longest line
    /// </summary>
    /// <returns></returns>
    public int GetMapDiagonalLength()
    {
        return MapUtils.Length(0, 0, map.GetLength(0), map.GetLength(1));
    }
}
