using UnityEngine;

/// <summary>
/// This component changes the game's state when called by plot pieces.  
/// </summary>
public class GameStateChanger : MonoBehaviour
{

    /// <summary>
    /// Meant to be hooked up as an event target, so it takes no arguments and passes nothing.
    /// </summary>
    public void WinGame()
    {
        GameManager.Instance.LevelWon();
    }

    public void Defeated()
    {
        GameManager.Instance.LevelLost();
    }
}
