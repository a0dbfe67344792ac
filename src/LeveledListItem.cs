using System;

/// <summary>
/// One entry of a LeveledList: an item (or another list; null stands for "nothing") and the level it needs.
/// </summary>
[Serializable]
public class LeveledListItem
{
    public IItem Item;
    public int RequiredLevel;
}
