// Stand-in for Unity's UnityEngine.GUILayout and GUILayoutOption (not the real engine): immediate-mode GUI, used
// only by inspector drawing, which does nothing here.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }
    }

    public sealed class GUILayoutOption
    {
        private GUILayoutOption()
        {
        }
    }
}
