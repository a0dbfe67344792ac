/*
 * Base class for skill assets. Every puppet that knows a skill shares the same asset, so
 * per-caster data such as cooldowns is kept on the caster and not on the asset. Subclasses choose
 * valid targets and the effect. The base class starts the cooldown and notifies the target,
 * reports the remaining cooldown, spawns hit art and fills description placeholders.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// A skill asset. Puppet.UseSkill calls StartUseSkill at once, StartSkillEffect after
/// EffectDelayTime and FinishedUsingSkill after CastTime, or SkillDisrupted when the caster dies
/// first. Cooldowns live in the caster's State.SkillCooldowns under this asset's instance id.
/// </summary>
public abstract class ISkill : ScriptableObject
{
    private static readonly string _InspectorDescription = "Description";
    private static readonly string _InspectorSkill = "Skill";

    [TitleGroup("$_InspectorDescription")]
    public string Name;
    [TitleGroup("$_InspectorDescription")]
    [Multiline]
    public string Description;
    [TitleGroup("$_InspectorDescription")]
    public Sprite Icon;
    [TitleGroup("$_InspectorDescription")]
    public bool VisibleInUI = true;

    /// <summary>
    /// Skill slot of the player (0 to 4) and, above 0, the preference as default attack.
    /// </summary>
    [TitleGroup("$_InspectorSkill")]
    public int AttackSkillPriority;
    [TitleGroup("$_InspectorSkill")]
    public float CastTime;
    [TitleGroup("$_InspectorSkill")]
    public float EffectDelayTime;
    [TitleGroup("$_InspectorSkill")]
    public float CooldownTime;
    [TitleGroup("$_InspectorSkill")]
    public GameObject HitArt;

    public abstract bool IsValidTarget(SkillPayload payload);
    public abstract void StartSkillEffect(SkillPayload payload);
    public abstract void ApplySkillEffect(SkillPayload payload);

    public virtual void StartUseSkill(SkillPayload payload)
    {
        // The cooldown is set when casting starts, so it runs during the cast. The broadcast tells
        // the caster's listeners about the new value.
        payload.Caster.State.SkillCooldowns[GetInstanceID()] = CooldownTime;
        payload.Caster.BroadcastCooldownChanged();

        // A skill can be cast with no target, so the target is told only when one exists.
        if (payload.Target)
        {
            payload.Target.TargetedBySkill(payload);
        }
    }

    public virtual void FinishedUsingSkill(SkillPayload payload)
    {
    }

    public virtual void SkillDisrupted(SkillPayload payload)
    {
    }

    public virtual void AddedToPuppet(Puppet puppet)
    {
    }

    public virtual void RemovedFromPuppet(Puppet puppet)
    {
    }

    public float GetCooldown(Puppet puppet)
    {
        float cooldown;
        if (puppet.State.SkillCooldowns.TryGetValue(GetInstanceID(), out cooldown))
        {
            // A stored value below zero reads as 0, and so does a skill with no entry. For
            // example, −0.3 gives 0, and CanCastSkill then allows the cast.
            return Mathf.Max(0f, cooldown);
        }

        return 0f;
    }

    public virtual bool CanCastSkill(Puppet Caster)
    {
        return GetCooldown(Caster) <= 0f;
    }

    public void AttachHitArt(SkillPayload payload)
    {
        if (HitArt)
        {
            // This needs payload.Target whenever HitArt is set. The art is placed at the target's
            // Origin and parented to the target, so it follows the target.
            Instantiate(HitArt, payload.Target.Origin.position, payload.Target.Origin.rotation, payload.Target.transform);
        }
    }

    public string GetDescription()
    {
        return ReplaceDescriptionPlaceholders(Description);
    }

    protected virtual string ReplaceDescriptionPlaceholders(string s)
    {
        s = s.Replace("$Name", Name);
        // Numbers are inserted with default formatting and no rounding.
        s = s.Replace("$Cooldown", string.Empty + CooldownTime);
        s = s.Replace("$CastTime", string.Empty + CastTime);
        return s;
    }

    protected virtual void GUIDrawDescritionHelp()
    {
        GUILayout.Label("$Name - Skill name");
        GUILayout.Label("$Cooldown - Cooldown time");
        GUILayout.Label("$CastTime - Cast time");
    }
}
