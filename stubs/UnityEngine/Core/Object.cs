// Stand-in for Unity's UnityEngine.Object (not the real engine): name, instance id, Unity's null rules for destroyed
// objects, Instantiate (hierarchy copy with references remapped), Destroy at the end of the frame, DontDestroyOnLoad, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        [NonSerialized] internal int hostInstanceId;
        [NonSerialized] internal bool hostDestroyed;
        [NonSerialized] private string hostName = "";

        public Object()
        {
            HostRegister();
        }

        // also used for copies made without running a constructor
        internal void HostRegister()
        {
            if (hostInstanceId != 0)
            {
                return;
            }
            hostInstanceId = ++nextInstanceId;
            Host.liveObjects.Add(this);
        }

        public string name
        {
            get { return HostGetName(); }
            set { HostSetName(value); }
        }

        internal virtual string HostGetName()
        {
            return hostName;
        }

        internal virtual void HostSetName(string value)
        {
            hostName = value;
        }

        public int GetInstanceID()
        {
            return hostInstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return hostInstanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.hostDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>The copy keeps the original's local position, rotation and scale, under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        /// <summary>Destroyed at the end of the frame (OnDisable, OnDestroy; a GameObject takes its children along).</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroyed at the end of the first frame at least t seconds (scaled time) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Host.QueueDestroy(obj, t);
        }

        /// <summary>Moves a root object (or the root object of a component) out of the scenes, so scene loads keep it.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.hostScene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        /// <summary>The first object of the type on an active object in the loaded scenes (no assets), or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in HostFind<T>())
            {
                return found;
            }
            return null;
        }

        /// <summary>Every object of the type on active objects in the loaded scenes (no assets), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(HostFind<T>()).ToArray();
        }

        private static IEnumerable<T> HostFind<T>() where T : Object
        {
            foreach (GameObject go in Host.gameObjects.ToArray())
            {
                if (go.hostDestroyed || go.hostAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    yield return go as T;
                }
                foreach (Component c in go.hostComponents)
                {
                    if (c is T && !c.hostDestroyed)
                    {
                        yield return c as T;
                    }
                }
            }
        }
    }
}
