// Stand-in for Unity's UnityEngine.GameObject (not the real engine): components, activation with Unity's messages,
// tag and layer, the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> hostComponents = new List<Component>();
        [NonSerialized] internal Transform hostTransform;
        [NonSerialized] internal bool hostActiveSelf = true;
        [NonSerialized] internal bool hostAsset;
        [NonSerialized] internal int hostScene;

        public GameObject(string name, params Type[] components)
            : this(typeof(Transform), name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // a bare object with its transform: no messages, no scene-building bookkeeping (used by Instantiate too)
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            hostScene = SceneManagement.SceneManager.HostSceneForNewObject();
            hostTransform = (Transform)Activator.CreateInstance(transformType, true);
            hostTransform.hostGameObject = this;
            hostComponents.Add(hostTransform);
            Host.gameObjects.Add(this);
        }

        /// <summary>
        /// Any int is stored here. Unity rejects a layer outside 0 to 31 and logs an error.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not one defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform
        {
            get { return hostTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = hostTransform; t is not null; t = t.hostParent)
                {
                    if (!t.hostGameObject.hostActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Activating runs Awake (first time) and OnEnable, deactivating OnDisable, on the whole subtree whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (hostActiveSelf == value)
            {
                return;
            }
            List<GameObject> subtree = HostSubtree();
            bool[] before = Host.ActiveStates(subtree);
            hostActiveSelf = value;
            Host.ApplyActivation(subtree, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the components named by [RequireComponent] first; Awake and OnEnable run at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return HostReplaceTransform(type);
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && HostGetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.m_Type0;
                // Unity cannot add the abstract engine bases (Collider...); a concrete one has to be added by hand
                if (required != null && !required.IsAbstract && required != typeof(Collider) && required != typeof(Component)
                    && required != typeof(Behaviour) && HostGetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.hostGameObject = this;
            hostComponents.Add(component);
            SerializedFields.Fill(component);
            Host.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in hostComponents)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal Component HostGetComponent(Type type)
        {
            foreach (Component c in hostComponents)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // this object and all its descendants, depth first, parents before children
        internal List<GameObject> HostSubtree()
        {
            List<GameObject> result = new List<GameObject>();
            HostCollect(result);
            return result;
        }

        private void HostCollect(List<GameObject> result)
        {
            result.Add(this);
            foreach (Transform child in hostTransform.hostChildren)
            {
                child.hostGameObject.HostCollect(result);
            }
        }

        internal GameObject HostRoot()
        {
            Transform t = hostTransform;
            while (t.hostParent is not null)
            {
                t = t.hostParent;
            }
            return t.hostGameObject;
        }

        // AddComponent<RectTransform>() replaces the plain Transform, keeping its place and values
        private Transform HostReplaceTransform(Type type)
        {
            Transform old = hostTransform;
            if (type.IsInstanceOfType(old))
            {
                return old;
            }
            Transform fresh = (Transform)Activator.CreateInstance(type, true);
            fresh.hostGameObject = this;
            fresh.localPosition = old.localPosition;
            fresh.localRotation = old.localRotation;
            fresh.localScale = old.localScale;
            fresh.hostParent = old.hostParent;
            if (old.hostParent is not null)
            {
                List<Transform> siblings = old.hostParent.hostChildren;
                siblings[siblings.IndexOf(old)] = fresh;
            }
            fresh.hostChildren = old.hostChildren;
            foreach (Transform child in fresh.hostChildren)
            {
                child.hostParent = fresh;
            }
            hostComponents[hostComponents.IndexOf(old)] = fresh;
            hostTransform = fresh;
            old.hostDestroyed = true;
            return fresh;
        }
    }
}
