using UnityEngine;

/// <summary>
/// One hit: the elemental damage before resistances and what dealt it (a Puppet, or null).
/// </summary>
public class DamagePayload
{
    public Elements Damage;
    public Object Source;
}
