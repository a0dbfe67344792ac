/*
 * Stores the skeleton spawned from a corpse and whether it may be exploded.
 */
using UnityEngine;

public class CorpseData : MonoBehaviour
{
    public ISoul SpawnedSkeleton;
    public bool CanExplodeCorpse;
}
