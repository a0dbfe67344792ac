using UnityEngine;

/// <summary>
/// Something the player's cursor can hover over. The cursor calls OnCursorEnter once when it
/// reaches the object and OnCursorExit once when it leaves.
/// </summary>
public interface ICursorHoverable
{
    void OnCursorEnter();
    void OnCursorExit();
    GameObject gameObject { get; }
}
