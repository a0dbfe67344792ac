// Stand-in for Unity's UnityEngine.UI.Graphic (not the real engine): draws nothing, keeps its colour.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
