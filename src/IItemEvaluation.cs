using UnityEngine;

/// <summary>
/// Tells an AI how much it wants an item; 0 or less means not at all.
/// </summary>
public abstract class IItemEvaluation : ScriptableObject
{
    public abstract float ItemValue(IItem item, Puppet Puppet);
}
