using DunGen;

/// <summary>
/// Reads what the dungeon generator placed.
/// </summary>
public static class CalculateDungeonData
{
    /// <summary>
    /// How many rooms the tile lies from the start room: along the main path, plus along its branch
    /// for a tile off the main path. The start room is 0.
    /// </summary>
    public static int CalculateDepth(Tile tile)
    {
        return tile.Placement.PathDepth + tile.Placement.BranchDepth;
    }
}
