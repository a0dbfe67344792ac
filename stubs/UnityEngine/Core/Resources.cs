// Stand-in for Unity's UnityEngine.Resources (not the real engine): FindObjectsOfTypeAll over every loaded object —
// assets (ScriptableObjects, prefabs and their components) and scene objects — that is not destroyed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Host.liveObjects)
            {
                if (!o.hostDestroyed && o is T)
                {
                    found.Add((T)o);
                }
            }
            return found.ToArray();
        }
    }
}
