using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Attacks state.TargetCharacter while it lives; else, with a TargetEvaluation, the best living
/// puppet it values within AgressionRadius, which becomes TargetCharacter. With no target, an
/// attack-move walks on to state.TargetPosition. It has something to do only while it has a target
/// or, for an attack-move, has not arrived.
/// </summary>
public class AttackTargets : IAIBehaviour
{
    [TitleGroup("$_InspectorDecision")]
    public int AttackPriority;

    [TitleGroup("$_InspectorTargeting")]
    [InlineEditor(InlineEditorModes.FullEditor)]
    public IAITargetEvaluation TargetEvaluation;
    [TitleGroup("$_InspectorTargeting")]
    public float AgressionRadius;
    [TitleGroup("$_InspectorTargeting")]
    public LayerMask AttackBlockingLayers;

    [TitleGroup("$_InspectorSkill")]
    public float AttackDistance;

    [TitleGroup("$_InspectorReasoning")]
    public bool MoveToTargetPosition;
    [TitleGroup("$_InspectorReasoning")]
    public bool RemoveWhenDone;

    private static float ArriveDistance = 1.0f;

    public override void ExecuteStrategy(AIController controller)
    {
        Puppet puppet = controller.Puppet;
        Puppet target = GetTarget(controller);
        if (target)
        {
            if (HelperFunctions.DistanceBetween(puppet, target) > AttackDistance)
            {
                controller.StartMoveTowards(target.transform.position);
                return;
            }

            ISkill skill = puppet.DefaultAttackSkill;
            SkillPayload payload = new SkillPayload(puppet, target, skill);
            if (skill && !puppet.IsBusy && skill.CanCastSkill(puppet) && skill.IsValidTarget(payload))
            {
                puppet.UseSkill(payload);
            }
        }
        else if (MoveToTargetPosition)
        {
            controller.StartMoveTowards(controller.state.TargetPosition);
        }
    }

    private Puppet GetTarget(AIController controller)
    {
        Puppet target = controller.state.TargetCharacter;
        if (target && target.Health.Alive)
        {
            return target;
        }
        if (!TargetEvaluation)
        {
            return null;
        }

        target = null;
        float bestValue = 0f;
        foreach (var puppet in FindObjectsOfType<Puppet>())
        {
            float value = TargetEvaluation.GetTargetValue(puppet, controller, controller.Puppet.DefaultAttackSkill, AgressionRadius, AttackBlockingLayers);
            if (value > bestValue)
            {
                bestValue = value;
                target = puppet;
            }
        }
        controller.state.TargetCharacter = target;
        return target;
    }

    private bool HasSomethingToDo(AIController controller)
    {
        if (GetTarget(controller))
        {
            return true;
        }
        // The agent's own position, as the agent walks it onto the point.
        return MoveToTargetPosition && Vector3.Distance(controller.transform.position, controller.state.TargetPosition) > ArriveDistance;
    }

    // An order writes its target again after ReevaluateBehaviour, so an ended attack drops its own.
    public override void EndExecute(AIController controller)
    {
        base.EndExecute(controller);
        controller.state.TargetCharacter = null;
    }

    public override int GetPriority(AIController controller)
    {
        if (HasSomethingToDo(controller))
        {
            return AttackPriority;
        }
        return 0;
    }

    public override string GetDebugDescription(AIController controller)
    {
        return $"I am attacking!";
    }

    public override bool ShouldRemove(AIController controller)
    {
        return RemoveWhenDone && !HasSomethingToDo(controller);
    }

    public override Sprite GetSprite(AIController controller)
    {
        return null;
    }
}
