// Stand-in for Unity's UnityEngine.GUILayout (not the real engine): immediate-mode GUI, used only by inspector
// drawing, which does nothing here.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
