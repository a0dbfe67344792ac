using UnityEngine;

/// <summary>
/// The in-game menu of a level.
/// </summary>
public class IngameMenu : MonoBehaviour
{
}
