/*
 * Base component whose subclasses spawn a projectile from a skill payload.
 */
using UnityEngine;

public abstract class IProjectile : MonoBehaviour
{
    public abstract void SpawnProjectile(SkillPayload payload);
}
