/// <summary>
/// How rare an item is. PuppetManager picks the chest prefab by it.
/// </summary>
public enum ItemRarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
