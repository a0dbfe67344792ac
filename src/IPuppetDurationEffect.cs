using UnityEngine;

/// <summary>
/// An effect that takes itself off through RemoteFromPuppet after Duration seconds, so whatever a
/// subclass adds in AttachToPuppet it takes back there.
/// </summary>
public abstract class IPuppetDurationEffect : IPuppetEffect
{
    public float Duration;

    public override EffectInstance AttachToPuppet(Puppet puppet, Puppet Caster)
    {
        EffectInstance instance = base.AttachToPuppet(puppet, Caster);
        instance.Duration = Duration;

        return instance;
    }

    public override void EffectTick(Puppet puppet, EffectInstance instance, float deltaTime)
    {
        base.EffectTick(puppet, instance, deltaTime);

        instance.Duration -= deltaTime;
        if (instance.Duration <= 0f)
        {
            RemoteFromPuppet(puppet, instance);
        }
    }

    public override string ReplaceDescriptionPlaceholders(string s)
    {
        s = base.ReplaceDescriptionPlaceholders(s);
        s = s.Replace("$Duration", string.Empty + Duration);
        return s;
    }

    protected override void GUIDrawDescritionHelp()
    {
        base.GUIDrawDescritionHelp();
        GUILayout.Label("$Duration - Duration in seconds");
    }
}
