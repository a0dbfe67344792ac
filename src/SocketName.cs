/// <summary>
/// The places on a body where attachments go, one per equipment slot.
/// </summary>
public enum SocketName
{
    Head,
    LeftHand,
    RightHand,
    Side,
    Feets,
    Tail
}
