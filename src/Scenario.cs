using UnityEngine;

/// <summary>
/// One playable level: its map scene, its item levels and the scenarios finishing it unlocks.
/// </summary>
public class Scenario : ScriptableObject
{
    /// <summary>
    /// Stored in the save file, so it must stay the same between builds. 0 means no scenario.
    /// </summary>
    public int ScenarioID;
    public string ScenarioName;

    /// <summary>
    /// Name of the map scene the SceneLoader loads after the main scenes.
    /// </summary>
    public string MapScene;

    public bool IsIncludedInBuild = true;

    /// <summary>
    /// Scenarios that become available once this one is finished.
    /// </summary>
    public Scenario[] UnlockAfterLevel;

    /// <summary>
    /// Item level at the start of the dungeon and at its deepest tile.
    /// </summary>
    public int MinItemLevel;
    public int MaxItemLevel;

    /// <summary>
    /// Remembers this scenario as the last played one and loads its map.
    /// </summary>
    public void LoadScenario()
    {
        GamePersistentStateManager.Instance.SavedGame.LastPlayedScenario = this;
        SceneLoader.Instance.LoadMap(MapScene);
    }

    /// <summary>
    /// Maps a dungeon depth from 0 to maxDepth linearly onto MinItemLevel to MaxItemLevel. For
    /// example, depth 2 of 4 with levels 1 to 5 gives 3. A dungeon without depth gives MinItemLevel.
    /// </summary>
    public int MapItemLevel(int depth, int maxDepth)
    {
        if (maxDepth <= 0)
        {
            return MinItemLevel;
        }
        float t = Mathf.Clamp((float)depth / maxDepth, 0f, 1f);
        return Mathf.RoundToInt(MinItemLevel + (MaxItemLevel - MinItemLevel) * t);
    }
}
