/*
 * Marks a spot in a generated dungeon where an item chest appears: SpawnItem turns the configured
 * item into a concrete one at a computed level, spawns a chest through PuppetManager, then hides
 * this marker. The marker's own events fire when the chest is picked up, either through the
 * chest's event or its Pickupable component.
 */
using UnityEngine;
using Sirenix.OdinInspector;


using DunGen;
using UnityEngine.Events;

public class ItemSpawnPoint : MonoBehaviour
{
    [AssetList, AssetsOnly]
	public IItem ItemToSpawn;
    public int BaseLevel = 0;
    public bool IncreaseLevelPerDepth = false;

    [ShowIf("IncreaseLevelPerDepth", true)]
    
    private const float ItemWidth = 1f;
    public UnityEvent OnPickedUp;
    public UnityEvent OnTelekinesisPickedUp;

    /// <summary>
    /// Does nothing until PuppetManager exists. With IncreaseLevelPerDepth, the scenario's item level
    /// for the parent tile's depth replaces BaseLevel. Outside a tile, BaseLevel stays.
    /// </summary>
    public void SpawnItem(){
        if(PuppetManager.Instance == null)
            return;


        int ilevel = BaseLevel;
        if(IncreaseLevelPerDepth){
            var tile = GetComponentInParent<Tile>();
            if(tile){
                // The tile's depth is mapped to an item level by the current scenario, which also
                // receives MapData's maximum depth.
                ilevel = CalculateDungeonData.CalculateDepth(tile);
                ilevel = MapData.Instance.Scenario.MapItemLevel(ilevel, MapData.Instance.MaxDepth);
            }
        }
        var chest = PuppetManager.Instance.SpawnItemChest(ItemToSpawn.ConcretizeItem(ilevel), transform.position, transform.rotation);
        chest.OnPickedUp += ChestPickedUp;
        Debug.Log("Spawning item for level "+ilevel+": "+chest.ContainingItem.Name);
        gameObject.SetActive(false);
        // Forwards the chest's Pickupable pickup to OnTelekinesisPickedUp, separate from the
        // ItemChest pickup that ChestPickedUp relays.
        chest.GetComponent<Pickupable>().OnPickedUp.AddListener(()=>{OnTelekinesisPickedUp.Invoke();});
    }

    private void ChestPickedUp(ItemChest chest, Puppet puppet){
        OnPickedUp.Invoke();
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, ItemWidth * Vector3.one);
        if(ItemToSpawn != null){
            HelperFunctions.GizmosDrawString(ItemToSpawn.Name, transform.position + 0 * transform.forward * ItemWidth, null); 
        }
    }
}
