using UnityEngine;

/// <summary>
/// The game session is an object that persists across a level and between levels.
/// </summary>
public class GameSession : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static GameSession Instance { get; private set; }

    void Awake()
    {
        // The first session wins and is kept across scene loads, so only one stays active.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
            return;
        }
    }
}
