using UnityEngine;

/// <summary>
/// A chest lying in the level with one item in it.
/// </summary>
public class ItemChest : MonoBehaviour
{
    public delegate void ItemChestDelegate(ItemChest chest, Puppet puppet);
    public event ItemChestDelegate OnPickedUp;

    public IItem ContainingItem;

    /// <summary>
    /// Whether the item may be taken without the player choosing it (off for the chests that only
    /// show found items).
    /// </summary>
    public bool CanAutoLoot;

    void Start()
    {
        if (ContainingItem)
        {
            GameObject model = ContainingItem.ItemChestModel();
            if (model)
            {
                Instantiate(model, transform);
            }
        }
    }

    public void PickupItem(Puppet puppet)
    {
        puppet.AddItem(ContainingItem);

        if (OnPickedUp != null)
        {
            OnPickedUp(this, puppet);
        }

        Destroy(gameObject);
    }

    public static ItemChest ToItemChest(GameObject g)
    {
        return g.transform.GetComponentInParent<ItemChest>();
    }
}
