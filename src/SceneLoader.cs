/*
 * Keeps one persistent scene loader. The first instance survives scene changes, creates a hidden
 * loading screen and additively loads a scene that is always loaded, at most once per run. On
 * Start, if some main scenes are missing, it reloads them all and then adds the current scene as
 * the map. A coroutine spaces these loads over frames so the loading screen can show its progress
 * text. Every scene that finishes loading is made the active scene, so the one loaded last ends up
 * active.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.Events;
using System.Collections;
public class SceneLoader : MonoBehaviour  
{
    public bool IgnoreSceneLoading;
    public SceneLoaderData SceneLoaderData;
    private LoadingScreen LoadingScreen;
    public static SceneLoader Instance = null;
    private static bool AlwaysActiveLoaded = false; 
    public UnityEvent OnLoaded;

    public void Awake()
    {
        // A second instance destroys itself but still fires its own OnLoaded.
        if (Instance != null)
        {
            GameObject.Destroy(gameObject);
            OnLoaded.Invoke();
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;

            LoadingScreen = GameObject.Instantiate(SceneLoaderData.LoadingScreenUI).GetComponent<LoadingScreen>();
            LoadingScreen.Hide();
            DontDestroyOnLoad(LoadingScreen);

            LoadAlwaysActive(); 
        }
    }

    void LoadAlwaysActive()
    {
        // The static flag keeps a later instance from adding the scene again.
        if(!SceneManager.GetSceneByName(SceneLoaderData.AlwaysLoaded).isLoaded && !AlwaysActiveLoaded){
            SceneManager.LoadScene(SceneLoaderData.AlwaysLoaded, LoadSceneMode.Additive);
            AlwaysActiveLoaded = true; 
        }
         OnLoaded.Invoke(); 
    }
   
    public void Start()
    {
        SceneManager.sceneLoaded += SceneLoaded; 
        // For example, a map opened alone in the editor lacks the main scenes, so it is reloaded
        // through LoadMap under its own name.
        if (!IgnoreSceneLoading && !AllMainScenesLoaded())
        {
            LoadMap(SceneManager.GetActiveScene().name); 
        }
    }

    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.SetActiveScene(scene); 
    }

    public bool AllMainScenesLoaded(){
        // With an empty MainScenes array this returns true.
        for (int i = 0; i < SceneLoaderData.MainScenes.Length; i++)
        {
            if (!SceneManager.GetSceneByName(SceneLoaderData.MainScenes[i]).isLoaded)
            {
                return false;
            }
        }
        return true; 
    }

    public void LoadMap(string mapName)
    {
        StartCoroutine(LoadMapAssync(mapName));
    }

    public IEnumerator LoadMapAssync(string mapName)
    { 
        // Show loading screen first
        LoadingScreen.Show();
        Debug.Log("Loading map " + mapName);
        
        // Waiting until the end of the frame gives the loading screen and its text a chance to
        // draw before each load is requested.
        yield return new WaitForEndOfFrame();
        LoadingScreen.SetSubtext(SceneLoaderData.MainScenes[0]); 

        yield return new WaitForEndOfFrame();
        // Single mode replaces the loaded scenes; the remaining main scenes and the map are added
        // on top. MainScenes needs at least one entry.
        SceneManager.LoadScene(SceneLoaderData.MainScenes[0]);

        for (int i = 1; i < SceneLoaderData.MainScenes.Length; i++)
        {
            LoadingScreen.SetSubtext(SceneLoaderData.MainScenes[i]);
            yield return new WaitForEndOfFrame();
            SceneManager.LoadScene(SceneLoaderData.MainScenes[i], LoadSceneMode.Additive);
        }

        LoadingScreen.SetSubtext(mapName);
        yield return new WaitForEndOfFrame();
        // The map is loaded last, so the sceneLoaded handler makes it the active scene.
        SceneManager.LoadScene(mapName, LoadSceneMode.Additive);
        Debug.Log("Loading done.");
        
    }
}
