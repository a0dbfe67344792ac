using UnityEngine;

/// <summary>
/// One achievement, found by its asset name and mirrored to a Game Jolt trophy.
/// </summary>
public class Achievement : ScriptableObject
{
    public string DisplayName;
    [Multiline]
    public string DisplayDescription;
    public int GamejoltThrophyID;

    /// <summary>
    /// Whether the achievement is unlocked.
    /// </summary>
    public bool Achieved;

    /// <summary>
    /// True once Achieved has been read from the Game Jolt server.
    /// </summary>
    public bool Updated;
}
