using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An item that stands for one of its entries, picked at random among those at the highest
/// RequiredLevel not above the asked level. An entry without an item means "nothing" and is only
/// chosen when AllowNothing is set.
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

    protected virtual bool IsAllowedItem(LeveledListItem item, int MaxLevel, int ClosestMinLevel)
    {
        return item.RequiredLevel <= MaxLevel && item.RequiredLevel >= ClosestMinLevel;
    }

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
