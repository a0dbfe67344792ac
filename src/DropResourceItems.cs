/*
 * Makes an AI drop equipped items that the item evaluator scores above zero. GetPriority returns
 * ReturnItemPriority while such an item is held and 0 otherwise. Each ExecuteStrategy call picks
 * the nearest drop location and either drops the item there or moves the controller toward it.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "SDS/AI/Drop Items")]
public class DropResourceItems : IAIBehaviour
{
    [TitleGroup("$_InspectorDecision")]
    public int ReturnItemPriority;
    
    [TitleGroup("$_InspectorTargeting")]
    [InlineEditor(InlineEditorModes.FullEditor)]
	public IItemEvaluation ItemEvaluator;
	
	[TitleGroup("$_InspectorReasoning")]
	public bool RemoveAfterPickup;

	private static string _InspectorLoot = "Loot";

	[TitleGroup("$_InspectorLoot")]
	private static float DropDistance = 1.0f;


	public override void ExecuteStrategy(AIController controller)
	{
		EquipmentItem dropItem = GetDropItem(controller);
		Transform    dropLocation = GetDropLocation(controller);
		if(dropItem != null)
		{
			float distToTarget = HelperFunctions.DistanceBetween(controller.Puppet, dropLocation.position);
			// With the 1.0 limit, a distance of 0.8 drops the item now, while 1.5 starts a move
			// and leaves the drop to a later call.
			if(distToTarget <= DropDistance)
			{
				controller.Puppet.DropItem(dropItem);
			}
			else
			{
				controller.StartMoveTowards(dropLocation.transform.position);
			}
		}
	}

	private Transform GetDropLocation(AIController controller)
	{
		float closestVal = float.MaxValue;
		// If the map lists no drop locations, this falls back to the controller's own transform.
		Transform dropLocation = controller.transform;
		foreach (var drop in MapData.Instance.DropResourceLocation)
		{
			float distanceTo = HelperFunctions.DistanceBetween(controller.Puppet, drop.position);
			// Using <= means that when two locations are equally close, the later one in the list
			// wins.
			if(distanceTo <= closestVal) {
				closestVal = distanceTo;
				dropLocation = drop;
			}
		}
		return dropLocation;
	}
		
	private EquipmentItem GetDropItem(AIController controller)
	{
		Puppet puppet = controller.Puppet;
		// Returns the first qualifying item in equipped order, not the one with the highest score.
		foreach (var item in puppet.State.EquippedItems)
		{
			if(ItemEvaluator.ItemValue(item, puppet) > 0)
			{
				return item;
			}
		}
		return null;
	}
	

	public override void StartExecute(AIController controller)
	{
		base.StartExecute(controller);
	}

	public override void EndExecute(AIController controller)
	{
		base.EndExecute(controller);
	}

	public override int GetPriority(AIController controller)
	{
		if (GetDropItem(controller) != null)
		{
			return ReturnItemPriority;
		}
		return 0;
	}

	public override string GetDebugDescription(AIController controller)
	{
		return $"I am dropping items!";
	}

	public override bool ShouldRemove(AIController controller)
	{
		// The behaviour is removed only when RemoveAfterPickup is set and nothing droppable is
		// left.
		return RemoveAfterPickup && (GetDropItem(controller) == null);
	}

	public override Sprite GetSprite(AIController controller)
	{
		if(controller.state.TargetItemChest == null)
			return null;
		return controller.state.TargetItemChest.ContainingItem.Icon;
	}
}
