/*
 * Base ScriptableObject for scoring a target puppet for an AI controller and skill, plus a faction
 * check that subclasses can share.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class IAITargetEvaluation : ScriptableObject
{
    public abstract float GetTargetValue(Puppet target, AIController controller,ISkill skill, float AgressionRadius, LayerMask AttackBlockingLayers);
    protected bool CheckPlayer(Puppet target, AIController controller, bool TargetEnemies, bool TargetFriends)
    {
        Faction playerFaction = controller.Puppet.OwningPlayer;
        Faction targetFaction = target.OwningPlayer;

        // Passes only if the target's faction is in an enabled list, either the enemy list or the
        // friend list of the controller puppet's faction.
        return
            (TargetEnemies && playerFaction.Enemies.Contains(targetFaction)) ||
            (TargetFriends && playerFaction.Friends.Contains(targetFaction));
    }
}
