using UnityEngine;

/// <summary>
/// Values the resource items listed (such as the Skeletonizer's bones) at 1 and all else at 0, so
/// DropResourceItems carries them to MapData's drop locations.
/// </summary>
public class GetResourceItems : IItemEvaluation
{
    public IItem[] ResourceItems;

    public override float ItemValue(IItem item, Puppet Puppet)
    {
        foreach (IItem resource in ResourceItems)
        {
            if (resource == item)
                return 1f;
        }
        return 0f;
    }
}
