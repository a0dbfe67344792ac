using DunGen;

/// <summary>
/// Reads what the dungeon generator placed.
/// </summary>
public static class CalculateDungeonData
{
    public static int CalculateDepth(Tile tile)
    {
        return tile.Placement.PathDepth + tile.Placement.BranchDepth;
    }
}
