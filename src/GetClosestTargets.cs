using UnityEngine;

/// <summary>
/// Values a living target of the wanted factions that is in sight within the radius; nearer is
/// higher. Anything else is worth 0.
/// </summary>
public class GetClosestTargets : IAITargetEvaluation
{
    public bool TargetEnemies;
    public bool TargetFriends;

    public override float GetTargetValue(Puppet target, AIController controller, ISkill skill, float AgressionRadius, LayerMask AttackBlockingLayers)
    {
        if (!target.Health.Alive || !CheckPlayer(target, controller, TargetEnemies, TargetFriends))
            return 0f;

        if (!HelperFunctions.HasLineOfSight(controller.Puppet, target, AgressionRadius, AttackBlockingLayers))
            return 0f;

        return 1f / (1f + HelperFunctions.DistanceBetween(controller.Puppet, target));
    }
}
