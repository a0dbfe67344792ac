// Stand-in for Sirenix Odin's SerializedScriptableObject (not the real package): a plain ScriptableObject (the stand-in engine fills its Dictionary fields).
namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : UnityEngine.ScriptableObject
    {
    }
}
