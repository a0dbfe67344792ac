/// <summary>
/// The three kinds of damage, resistance and puppet.
/// </summary>
public enum Element
{
    Might,
    Magic,
    Music
}
