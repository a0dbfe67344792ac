/// <summary>
/// Who may equip an item: compared with Puppet.AllowedEquipmentType.
/// </summary>
public enum EquipmentType
{
    Minion,
    PlayerOnly
}
