// Stand-in for Unity's UnityEngine.UI.Text (not the real engine): draws nothing, keeps its text.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }
}
