// Stand-in for Unity's UnityEngine.Component (not the real engine): what is attached to a GameObject, with the
// component lookups on its object, its children and its parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject hostGameObject;
        [NonSerialized] internal bool hostAwoken;
        [NonSerialized] internal bool hostStarted;
        [NonSerialized] internal bool hostEnabledCalled;

        public GameObject gameObject
        {
            get { return hostGameObject; }
        }

        public Transform transform
        {
            get { return hostGameObject.hostTransform; }
        }

        internal override string HostGetName()
        {
            return hostGameObject is null ? "" : hostGameObject.name;
        }

        internal override void HostSetName(string value)
        {
            hostGameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return hostGameObject.GetComponent<T>();
        }

        /// <summary>Depth first over this object and its children; objects that are not active in the hierarchy are skipped.</summary>
        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(hostGameObject, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        /// <summary>Depth first over this object and its children; objects that are not active in the hierarchy are skipped.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(hostGameObject, found, false);
            return found.ToArray();
        }

        /// <summary>This object first, then its parents upwards; objects that are not active in the hierarchy are skipped.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.hostParent)
            {
                GameObject go = t.hostGameObject;
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        private static bool CollectInChildren<T>(GameObject go, List<T> found, bool firstOnly)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.hostComponents)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.hostTransform.hostChildren.ToArray())
            {
                if (CollectInChildren(child.hostGameObject, found, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
