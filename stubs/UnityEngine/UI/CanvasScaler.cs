// Stand-in for Unity's UnityEngine.UI.CanvasScaler (not the real engine): scales nothing; only looked up by type.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
    }
}
