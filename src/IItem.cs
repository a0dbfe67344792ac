/*
 * Base class for item assets. Subclasses decide how an item attaches to and detaches from a
 * puppet, describe it and give the model its chest shows. ConcretizeItem turns a list asset into
 * the item actually handed out; by default it returns the asset itself. ToStringArray writes a
 * list of items as asset names, and FillWithItems reads such names back by matching them against
 * the IItem assets currently loaded.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An item asset. A puppet takes it through AttachToPuppet and gives it back through
/// RemoteFromPuppet. Saves store items by their asset name (ToStringArray / FillWithItems).
/// </summary>
public abstract class IItem : ScriptableObject
{
    protected static readonly string _InspectorDescription = "Description";

    [TitleGroup("$_InspectorDescription")]
    public string Name;
    [TitleGroup("$_InspectorDescription")]
    [Multiline]
    public string Description;
    [TitleGroup("$_InspectorDescription")]
    public Sprite Icon;
    [TitleGroup("$_InspectorDescription")]
    public ItemRarity Rarity;
    [TitleGroup("$_InspectorDescription")]
    public Color ItemColor = Color.white;
    [TitleGroup("$_InspectorDescription")]
    public bool HideInUI;

    public abstract void AttachToPuppet(Puppet Puppet);
    public abstract void RemoteFromPuppet(Puppet Puppet);
    public abstract string GetDescription();

    public abstract GameObject ItemChestModel();

    public virtual IItem ConcretizeItem(int Level = 0, bool AllowNothing = false)
    {
        return this;
    }

    public virtual void OnValidate()
    {
    }

    public static string[] ToStringArray(IEnumerable<IItem> items)
    {
        List<string> names = new List<string>();

        foreach (IItem item in items)
        {
            names.Add(item.name);
        }

        return names.ToArray();
    }

    public static void FillWithItems(ICollection<IItem> items, string[] names)
    {
        Dictionary<string, IItem> loaded = new Dictionary<string, IItem>();
        // Resources.FindObjectsOfTypeAll returns only assets that are already loaded. If two
        // assets share a name, the first one found is kept, and ContainsKey avoids the exception
        // Add would throw.
        foreach (IItem item in Resources.FindObjectsOfTypeAll<IItem>())
        {
            if (!loaded.ContainsKey(item.name))
            {
                loaded.Add(item.name, item);
            }
        }

        foreach (string name in names)
        {
            IItem item;
            // A name with no matching loaded asset is skipped, so the collection can receive fewer
            // items than there are names.
            if (loaded.TryGetValue(name, out item))
            {
                items.Add(item);
            }
        }
    }
}
