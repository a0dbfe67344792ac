/*
 * Fetches the chest in state.TargetItemChest. Each execution either takes the chest's item within
 * 1.5 units or keeps walking toward it. Priority is zero while there is no chest. Picking up
 * destroys the chest, which then makes ShouldRemove true.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Fetches state.TargetItemChest: walks to the chest and, within reach, takes its item. It is
/// removed once the chest is gone.
/// </summary>
public class PickupItemChest : IAIBehaviour
{
    [TitleGroup("$_InspectorDecision")]
    public int PickupPriority;

    /// <summary>
    /// This is static, so every pickup behaviour shares one reach. Changing it changes all of them.
    /// </summary>
    private static float PickupDistance = 1.5f;

    public override void ExecuteStrategy(AIController controller)
    {
        ItemChest chest = controller.state.TargetItemChest;
        if (chest)
        {
            if (HelperFunctions.DistanceBetween(controller.Puppet, chest.gameObject) <= PickupDistance)
            {
                chest.PickupItem(controller.Puppet);
            }
            else
            {
                controller.StartMoveTowards(chest.transform.position);
            }
        }
    }

    public override int GetPriority(AIController controller)
    {
        if (controller.state.TargetItemChest)
        {
            return PickupPriority;
        }
        return 0;
    }

    public override string GetDebugDescription(AIController controller)
    {
        return $"I am fetching an item!";
    }

    public override bool ShouldRemove(AIController controller)
    {
        return !controller.state.TargetItemChest;
    }

    public override Sprite GetSprite(AIController controller)
    {
        if (!controller.state.TargetItemChest)
            return null;
        // Reads the icon of the chest's item, so the chest must hold one.
        return controller.state.TargetItemChest.ContainingItem.Icon;
    }
}
