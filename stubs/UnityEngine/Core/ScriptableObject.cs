// Stand-in for Unity's UnityEngine.ScriptableObject (not the real engine): a data asset; CreateInstance fills its
// serialized fields and runs Awake and OnEnable, as Unity does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        [NonSerialized] internal bool hostAwoken;
        [NonSerialized] internal bool hostEnabledCalled;

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            SerializedFields.Fill(asset);
            Host.AwakeAsset(asset);
            return asset;
        }
    }
}
