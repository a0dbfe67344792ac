// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (not the real engine): loads the scenes the host
// registered (Host.RegisterScene) at the start of the next frame; Single first destroys every object not kept by
// DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads are queued and applied only when the host calls HostApplyPendingLoads, where each
    /// scene is built by running the Action registered under its name instead of being read from a
    /// scene file. The Host members have no counterpart in Unity, and HostReset keeps registered
    /// scenes while dropping every sceneLoaded listener.
    /// </summary>
    public static class SceneManager
    {
        private sealed class SceneData
        {
            public int Handle;
            public string Name;
            public bool Loaded;
        }

        internal const int DontDestroyOnLoadHandle = -1;

        private static readonly Dictionary<string, Action> registered = new Dictionary<string, Action>();
        private static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static int nextHandle;
        private static int activeHandle;
        private static int buildingHandle;

        static SceneManager()
        {
            HostReset();
        }

        /// <summary>Raised after a loaded scene's objects had Awake and OnEnable.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        /// <summary>The loaded (or loading) scene of that name; an invalid Scene, not loaded, if there is none.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in scenes)
            {
                if (s.Name == name)
                {
                    return new Scene(s.Handle);
                }
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!registered.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending.Add((sceneName, mode));
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = Find(scene.handle);
            if (data == null || !data.Loaded)
            {
                return false;
            }
            activeHandle = scene.handle;
            return true;
        }

        internal static string HostSceneName(int handle)
        {
            SceneData data = Find(handle);
            return data == null ? null : data.Name;
        }

        internal static bool HostSceneLoaded(int handle)
        {
            SceneData data = Find(handle);
            return data != null && data.Loaded;
        }

        // new objects go to the scene being built, else to the active scene
        internal static int HostSceneForNewObject()
        {
            return buildingHandle != 0 ? buildingHandle : activeHandle;
        }

        internal static void HostRegister(string name, Action build)
        {
            registered[name] = build;
        }

        internal static void HostApplyPendingLoads()
        {
            (string name, LoadSceneMode mode)[] loads = pending.ToArray();
            pending.Clear();
            foreach ((string name, LoadSceneMode mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Host.gameObjects.ToArray())
                    {
                        if (!go.hostDestroyed && !go.hostAsset && go.hostTransform.hostParent is null && go.hostScene != DontDestroyOnLoadHandle)
                        {
                            Host.DestroyNow(go);
                        }
                    }
                    Host.Compact();
                    scenes.Clear();
                }
                SceneData data = new SceneData { Handle = ++nextHandle, Name = name };
                scenes.Add(data);
                if (mode == LoadSceneMode.Single)
                {
                    activeHandle = data.Handle;
                }
                Host.BeginScene();
                buildingHandle = data.Handle;
                try
                {
                    registered[name]();
                }
                catch (Exception e)
                {
                    Debug.HostLogException(e);
                }
                finally
                {
                    buildingHandle = 0;
                    Host.EndScene();
                }
                data.Loaded = true;
                if (sceneLoaded != null)
                {
                    try
                    {
                        sceneLoaded(new Scene(data.Handle), mode);
                    }
                    catch (Exception e)
                    {
                        Debug.HostLogException(e);
                    }
                }
            }
        }

        // only the untitled starting scene, loaded and active; registered scenes stay
        internal static void HostReset()
        {
            pending.Clear();
            scenes.Clear();
            sceneLoaded = null;
            buildingHandle = 0;
            SceneData start = new SceneData { Handle = ++nextHandle, Name = "Untitled", Loaded = true };
            scenes.Add(start);
            activeHandle = start.Handle;
        }

        private static SceneData Find(int handle)
        {
            foreach (SceneData s in scenes)
            {
                if (s.Handle == handle)
                {
                    return s;
                }
            }
            return null;
        }
    }
}
