// Stand-in for Sirenix Odin's SerializedMonoBehaviour (not the real package): a plain MonoBehaviour (the stand-in engine fills its Dictionary fields).
namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
