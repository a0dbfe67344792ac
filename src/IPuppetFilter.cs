/*
 * Abstract asset type for rules that decide whether a given puppet is included.
 */
using UnityEngine;

public abstract class IPuppetFilter : ScriptableObject {
    public abstract bool IncludePuppet(Puppet puppet);
}
