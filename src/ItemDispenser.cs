using UnityEngine;

/// <summary>
/// Puts Item out as a chest at this place every SpawnInterval seconds once StartSpawning is called
/// (its Skeletonizer does that in Start).
/// </summary>
public class ItemDispenser : MonoBehaviour
{
    public IItem Item;
    public float SpawnInterval = 30f;

    public void StartSpawning()
    {
        InvokeRepeating("SpawnItem", SpawnInterval, SpawnInterval);
    }

    void SpawnItem()
    {
        PuppetManager.Instance.SpawnItemChest(Item, transform.position, transform.rotation, true);
    }
}
