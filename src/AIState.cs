using System;
using UnityEngine;

/// <summary>
/// What an AIController's orders point at. The commands write it, the behaviours read it.
/// </summary>
[Serializable]
public class AIState
{
    public Vector3 TargetPosition;
    public ItemChest TargetItemChest;
    public Puppet TargetCharacter;
}
