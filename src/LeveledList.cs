using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An item that stands for one of its entries. ConcretizeItem picks at random among the allowed
/// entries at the highest RequiredLevel not above the asked level, like LeveledSoul; e.g. levels
/// 1, 3, 3, 5 asked for level 4 choose between the two level-3 entries. An entry without an item
/// means "nothing" and is only chosen when AllowNothing is set. Nested lists resolve with the same
/// level. The result is null when nothing is allowed.
/// </summary>
public class LeveledList : IItem
{
    [TitleGroup("Leveled Item List")]
    [TableList]
    public LeveledListItem[] Items;

    public override IItem ConcretizeItem(int Level = 0, bool AllowNothing = false)
    {
        int ClosestMinLevel = 0;
        foreach (LeveledListItem item in Items)
        {
            if (item.RequiredLevel <= Level && item.RequiredLevel > ClosestMinLevel)
            {
                ClosestMinLevel = item.RequiredLevel;
            }
        }

        List<LeveledListItem> allowed = new List<LeveledListItem>();
        foreach (LeveledListItem item in Items)
        {
            if ((item.Item || AllowNothing) && IsAllowedItem(item, Level, ClosestMinLevel))
            {
                allowed.Add(item);
            }
        }

        if (allowed.Count == 0)
        {
            return null;
        }

        LeveledListItem selected = allowed[Random.Range(0, allowed.Count)];
        if (!selected.Item)
        {
            return null;
        }

        return selected.Item.ConcretizeItem(Level, AllowNothing);
    }

    /// <summary>
    /// ClosestMinLevel is the highest RequiredLevel not above MaxLevel among all entries.
    /// </summary>
    protected virtual bool IsAllowedItem(LeveledListItem item, int MaxLevel, int ClosestMinLevel)
    {
        return item.RequiredLevel <= MaxLevel && item.RequiredLevel >= ClosestMinLevel;
    }

    /// <summary>
    /// A list is never held itself: the puppet gets one of its items instead.
    /// </summary>
    public override void AttachToPuppet(Puppet Puppet)
    {
        IItem item = ConcretizeItem();
        if (item)
        {
            item.AttachToPuppet(Puppet);
        }
    }

    public override void RemoteFromPuppet(Puppet Puppet)
    {
    }

    public override string GetDescription()
    {
        return Description;
    }

    public override GameObject ItemChestModel()
    {
        return null;
    }
}
