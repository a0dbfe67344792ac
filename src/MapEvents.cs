/// <summary>
/// Events of the map that EventManager broadcasts.
/// </summary>
public enum MapEvents
{
}
