using UnityEngine;

/// <summary>
/// The scenes the SceneLoader keeps loaded and the loading screen it shows meanwhile.
/// </summary>
public class SceneLoaderData : ScriptableObject
{
    public GameObject LoadingScreenUI;

    /// <summary>
    /// Scene loaded once, additively, when the first SceneLoader wakes.
    /// </summary>
    public string AlwaysLoaded;

    /// <summary>
    /// Scenes loaded before every map; the first replaces whatever was open.
    /// </summary>
    public string[] MainScenes;
}
