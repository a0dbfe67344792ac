// Stand-in host (not part of Unity's API, not the real engine): Unity's messages sent by reflection (public or
// private, inherited too), activation, enabling, reparenting and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<(Object target, double due)> destroyQueue = new List<(Object, double)>();

        // the most derived parameterless instance method of that name, public or not
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        // sends a message if the object has such a method; an exception is logged, as Unity does, and the loop goes on
        internal static object Send(object target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            return method == null ? null : Call(target, method);
        }

        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.HostLogException(e);
                return null;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (deferring)
            {
                deferred.Add(c);
            }
            else if (!c.hostGameObject.hostAsset && c.hostGameObject.activeInHierarchy)
            {
                Activate(c);
            }
        }

        // objects made by Instantiate: Awake and OnEnable on every active one, parents first (or later, when building a scene)
        internal static void ObjectsCreated(List<GameObject> created)
        {
            foreach (GameObject go in created)
            {
                foreach (Component c in go.hostComponents.ToArray())
                {
                    ComponentAdded(c);
                }
            }
        }

        // Awake the first time, then OnEnable if the component is enabled
        private static void Activate(Component c)
        {
            if (c.hostDestroyed || c.hostGameObject.hostAsset)
            {
                return;
            }
            if (!c.hostAwoken)
            {
                if (deferring)
                {
                    return;
                }
                c.hostAwoken = true;
                Send(c, "Awake");
            }
            if (!c.hostEnabledCalled && !c.hostDestroyed && IsEnabled(c) && c.hostGameObject.activeInHierarchy)
            {
                c.hostEnabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.hostEnabledCalled)
            {
                c.hostEnabledCalled = false;
                Send(c, "OnDisable");
            }
        }

        private static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b is null || b.enabled;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.hostGameObject is null || b.hostGameObject.hostAsset || !b.hostAwoken)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        internal static void AwakeAsset(ScriptableObject asset)
        {
            asset.hostAwoken = true;
            Send(asset, "Awake");
            asset.hostEnabledCalled = true;
            Send(asset, "OnEnable");
        }

        internal static bool[] ActiveStates(List<GameObject> objects)
        {
            bool[] states = new bool[objects.Count];
            for (int i = 0; i < objects.Count; i++)
            {
                states[i] = objects[i].activeInHierarchy;
            }
            return states;
        }

        // messages for the objects whose activeInHierarchy changed since 'before'
        internal static void ApplyActivation(List<GameObject> objects, bool[] before)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                bool now = go.activeInHierarchy;
                if (go.hostDestroyed || go.hostAsset || now == before[i])
                {
                    continue;
                }
                foreach (Component c in go.hostComponents.ToArray())
                {
                    if (now)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                        StopCoroutines(c);
                    }
                }
            }
        }

        internal static void Reparent(Transform child, Transform parent, bool worldPositionStays)
        {
            if (parent is not null && parent.hostDestroyed)
            {
                parent = null;
            }
            if (ReferenceEquals(child.hostParent, parent))
            {
                return;
            }
            if (parent is not null && child.HostIsSelfOrAncestorOf(parent))
            {
                Debug.LogError("Cannot make " + child.name + " a child of itself or of its own children.");
                return;
            }
            List<GameObject> subtree = child.hostGameObject.HostSubtree();
            bool[] before = ActiveStates(subtree);
            child.HostSetParent(parent, worldPositionStays);
            ApplyActivation(subtree, before);
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            destroyQueue.Add((target, Time.hostTime + Math.Max(0f, delay)));
        }

        // Unity starts nothing that was destroyed before its Start, such as a duplicate that removed itself in Awake
        private static bool DestroyedBeforeStart(Component c)
        {
            foreach ((Object target, double due) in destroyQueue)
            {
                if (due > Time.hostTime + TimeEpsilon)
                {
                    continue;
                }
                if (ReferenceEquals(target, c))
                {
                    return true;
                }
                for (Transform t = c.hostGameObject.hostTransform; !(t is null); t = t.hostParent)
                {
                    if (ReferenceEquals(target, t.hostGameObject))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void ProcessDestroys()
        {
            bool any = false;
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].due <= Time.hostTime + TimeEpsilon)
                    {
                        due.Insert(0, destroyQueue[i].target);
                        destroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                any = true;
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
            if (any)
            {
                Compact();
            }
        }

        internal static void Compact()
        {
            liveObjects.RemoveAll(o => o.hostDestroyed);
            gameObjects.RemoveAll(go => go.hostDestroyed);
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.hostDestroyed)
            {
                return;
            }
            if (target is GameObject)
            {
                DestroyGameObject((GameObject)target);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (target is Component)
            {
                Component c = (Component)target;
                Deactivate(c);
                if (c.hostAwoken)
                {
                    Send(c, "OnDestroy");
                }
                StopCoroutines(c);
                c.hostDestroyed = true;
                c.hostGameObject.hostComponents.Remove(c);
            }
            else
            {
                ScriptableObject asset = target as ScriptableObject;
                if (asset is not null && asset.hostEnabledCalled)
                {
                    asset.hostEnabledCalled = false;
                    Send(asset, "OnDisable");
                }
                if (asset is not null && asset.hostAwoken)
                {
                    Send(asset, "OnDestroy");
                }
                target.hostDestroyed = true;
            }
        }

        // OnDisable on the whole subtree, then OnDestroy on every awoken component, then all of it is gone
        private static void DestroyGameObject(GameObject root)
        {
            if (root.hostDestroyed)
            {
                return;
            }
            List<GameObject> subtree = root.HostSubtree();
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.hostComponents.ToArray())
                {
                    Deactivate(c);
                    StopCoroutines(c);
                }
            }
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.hostComponents.ToArray())
                {
                    if (c.hostAwoken && !c.hostDestroyed)
                    {
                        Send(c, "OnDestroy");
                    }
                }
            }
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.hostComponents)
                {
                    StopCoroutines(c);
                    c.hostDestroyed = true;
                }
                go.hostDestroyed = true;
            }
            Transform parent = root.hostTransform.hostParent;
            if (parent is not null)
            {
                parent.hostChildren.Remove(root.hostTransform);
            }
        }
    }
}
