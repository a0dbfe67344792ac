/*
 * Spawns a chest for each saved found item whose rarity is in AllowedRaritys, placing the chests
 * on this object's children in hierarchy order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoundPlayerItems : MonoBehaviour
{
    Transform[] SpawnPositions;
    public List<ItemRarity> AllowedRaritys;

    private void Start()
    {
        var list = new List<Transform>(GetComponentsInChildren<Transform>());
        // GetComponentsInChildren includes this object's own transform, so it is removed to leave
        // only the children.
        list.Remove(transform);
        SpawnPositions = list.ToArray();
        SpawnAllFoundItems();
    }

    public void SpawnAllFoundItems()
    {
        int index = 0;
        foreach(var item in GamePersistentStateManager.Instance.SavedGame.FoundItems)
        {
            if(AllowedRaritys.Contains(item.Rarity))
            {
                // index advances only for spawned items, so skipped rarities use no spawn point.
                PuppetManager.Instance.SpawnItemChest(item, SpawnPositions[index++].position, Quaternion.identity, false);
            }
        }
    }
}
