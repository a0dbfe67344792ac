using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// A status effect asset. Each application on a puppet is an EffectInstance, created and added by
/// AttachToPuppet and taken off by RemoteFromPuppet. The puppet calls EffectTick every 0.25 s.
/// </summary>
public abstract class IPuppetEffect : ScriptableObject
{
    private static readonly string _InspectorDescription = "Description";

    [TitleGroup("$_InspectorDescription")]
    public string Name;
    [TitleGroup("$_InspectorDescription")]
    [Multiline]
    public string Description;
    [TitleGroup("$_InspectorDescription")]
    public Sprite Icon;
    [TitleGroup("$_InspectorDescription")]
    public bool VisibleInUI = true;

    public virtual EffectInstance AttachToPuppet(Puppet puppet, Puppet Caster)
    {
        EffectInstance instance = new EffectInstance(this, Caster);
        puppet.AddEffect(instance);

        return instance;
    }

    public virtual void RemoteFromPuppet(Puppet puppet, EffectInstance instance)
    {
        puppet.RemoveEffect(instance);
    }

    public virtual void EffectTick(Puppet puppet, EffectInstance instance, float deltaTime)
    {
    }

    public string GetDescription()
    {
        return ReplaceDescriptionPlaceholders(Description);
    }

    public virtual string ReplaceDescriptionPlaceholders(string s)
    {
        s = s.Replace("$Name", Name);
        return s;
    }

    protected virtual void GUIDrawDescritionHelp()
    {
        GUILayout.Label("$Name - Effect name");
    }
}
