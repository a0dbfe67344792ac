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
    public string MapScene;
    public bool IsIncludedInBuild = true;

    public Scenario[] UnlockAfterLevel;

    public int MinItemLevel;
    public int MaxItemLevel;

    public void LoadScenario()
    {
        GamePersistentStateManager.Instance.SavedGame.LastPlayedScenario = this;
        SceneLoader.Instance.LoadMap(MapScene);
    }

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
