/// <summary>
/// Events of the map that EventManager broadcasts. Nothing raises one yet.
/// </summary>
public enum MapEvents
{
}
