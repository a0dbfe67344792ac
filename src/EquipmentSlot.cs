/// <summary>
/// Where on the body an equipment item is worn. A puppet holds at most one item per slot.
/// </summary>
public enum EquipmentSlot
{
    Head,
    LeftHand,
    RightHand,
    Side,
    Feets,
    Tail
}
