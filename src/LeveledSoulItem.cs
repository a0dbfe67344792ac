using System;

/// <summary>
/// One entry of a LeveledSoul: a soul (or another list) and the level it needs.
/// </summary>
[Serializable]
public class LeveledSoulItem
{
    public ISoul Soul;
    public int RequiredLevel;
}
