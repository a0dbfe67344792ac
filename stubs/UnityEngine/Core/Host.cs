// Stand-in host (not part of Unity's API, not the real engine): does Unity's part — the frame loop, scene building
// and prefab assets — for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<Object> liveObjects = new List<Object>();
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();

        private static int frame;
        private static double fixedAccumulator;
        private static bool deferring;
        private static readonly List<Component> deferred = new List<Component>();

        // time comparisons forgive float rounding of summed frame times
        private const double TimeEpsilon = 1e-5;

        /// <summary>Every exception that a message, invoke, coroutine or scene build threw since the last Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised at the very end of every Step.</summary>
        public static event Action FrameEnded;

        /// <summary>Raised by Reset once everything is gone, so other stand-ins clear their static state.</summary>
        public static event Action Resetting;

        /// <summary>
        /// One frame: time, pending scene loads, Start, fixed steps (FixedUpdate), Update, due invokes, coroutines,
        /// LateUpdate, WaitForEndOfFrame, end-of-frame Destroys, FrameEnded.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.hostUnscaledDeltaTime = deltaTime;
            Time.hostDeltaTime = deltaTime * Time.timeScale;
            Time.hostTime += Time.hostDeltaTime;
            Time.hostUnscaledTime += deltaTime;

            SceneManagement.SceneManager.HostApplyPendingLoads();

            foreach (Component c in SceneComponents())
            {
                if (!c.hostStarted && c.hostAwoken && Runs(c) && !DestroyedBeforeStart(c))
                {
                    c.hostStarted = true;
                    object result = Send(c, "Start");
                    if (result is IEnumerator && c is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                    }
                }
            }

            fixedAccumulator += Time.hostDeltaTime;
            while (fixedAccumulator + 1e-7 >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.hostInFixedStep = true;
                try
                {
                    SendToRunning("FixedUpdate");
                }
                finally
                {
                    Time.hostInFixedStep = false;
                }
            }

            SendToRunning("Update");
            RunInvokes();
            RunCoroutines(false);
            SendToRunning("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();

            if (FrameEnded != null)
            {
                FrameEnded();
            }
        }

        /// <summary>Steps with the given frame time until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            double elapsed = 0;
            while (elapsed + TimeEpsilon < seconds)
            {
                Step(deltaTime);
                elapsed += deltaTime;
            }
        }

        /// <summary>
        /// Destroys every object (kept ones and assets too) at once, with OnDisable/OnDestroy where due; time back to 0,
        /// timeScale 1, fixedDeltaTime 0.02; registered scenes are kept; then raises Resetting.
        /// </summary>
        public static void Reset()
        {
            deferring = false;
            deferred.Clear();
            for (int pass = 0; pass < 10 && liveObjects.Count > 0; pass++)
            {
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (!go.hostDestroyed && go.hostTransform.hostParent is null)
                    {
                        DestroyGameObject(go);
                    }
                }
                foreach (Object o in liveObjects.ToArray())
                {
                    if (!o.hostDestroyed && !(o is Component) && !(o is GameObject))
                    {
                        DestroyNow(o);
                    }
                }
                Compact();
            }
            liveObjects.Clear();
            gameObjects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            SceneManagement.SceneManager.HostReset();
            frame = 0;
            fixedAccumulator = 0;
            Time.hostTime = 0;
            Time.hostUnscaledTime = 0;
            Time.hostDeltaTime = 0f;
            Time.hostUnscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Exceptions.Clear();
            if (Resetting != null)
            {
                Resetting();
            }
        }

        /// <summary>From here objects created get no messages...</summary>
        public static void BeginScene()
        {
            deferring = true;
        }

        /// <summary>...until here: then Awake and OnEnable for every active one, in creation order.</summary>
        public static void EndScene()
        {
            deferring = false;
            Component[] pending = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in pending)
            {
                if (!c.hostDestroyed && !c.hostGameObject.hostAsset && c.hostGameObject.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        /// <summary>
        /// Turns go and its children into a prefab asset: in no scene, no messages, not found by Find*;
        /// Instantiate(asset) gives scene copies. Returns go.
        /// </summary>
        public static GameObject MakeAsset(GameObject go)
        {
            if (go.hostTransform.hostParent is not null)
            {
                go.hostTransform.HostSetParent(null, true);
            }
            foreach (GameObject g in go.HostSubtree())
            {
                g.hostAsset = true;
                g.hostScene = 0;
            }
            return go;
        }

        /// <summary>What SceneManager.LoadScene(name) builds (run between BeginScene and EndScene).</summary>
        public static void RegisterScene(string name, Action build)
        {
            SceneManagement.SceneManager.HostRegister(name, build);
        }

        // every component of the live scene objects (no assets), in creation order
        private static List<Component> SceneComponents()
        {
            List<Component> result = new List<Component>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.hostDestroyed && !go.hostAsset)
                {
                    result.AddRange(go.hostComponents);
                }
            }
            return result;
        }

        // Start/Update/FixedUpdate/LateUpdate go to components that are awake, on an active object and (if Behaviours) enabled
        private static bool Runs(Component c)
        {
            if (c.hostDestroyed || !c.hostGameObject.activeInHierarchy)
            {
                return false;
            }
            Behaviour b = c as Behaviour;
            return b is null || b.enabled;
        }

        private static void SendToRunning(string message)
        {
            foreach (Component c in SceneComponents())
            {
                if (c.hostStarted && Runs(c))
                {
                    Send(c, message);
                }
            }
        }
    }
}
