// Stand-in for Unity's UnityEngine.UI.LayoutGroup and GridLayoutGroup (not the real engine): lay nothing out; only looked up by type.
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : MonoBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
