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

    public bool Achieved;
    public bool Updated;
}
