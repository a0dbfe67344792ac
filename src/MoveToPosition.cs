using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Walks the minion to state.TargetPosition: the commander's follow point or a move order's point.
/// It never removes itself; the commander removes it with the next order.
/// </summary>
public class MoveToPosition : IAIBehaviour
{
    [TitleGroup("$_InspectorDecision")]
    public int MovePriority;

    public override void ExecuteStrategy(AIController controller)
    {
        controller.StartMoveTowards(controller.state.TargetPosition);
    }

    public override int GetPriority(AIController controller)
    {
        return MovePriority;
    }

    public override string GetDebugDescription(AIController controller)
    {
        return $"I am moving!";
    }

    public override bool ShouldRemove(AIController controller)
    {
        return false;
    }

    public override Sprite GetSprite(AIController controller)
    {
        return null;
    }
}
