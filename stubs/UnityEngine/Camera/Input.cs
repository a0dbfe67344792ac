// Stand-in for Unity's UnityEngine.Input (not the real engine): the mouse position in screen pixels (origin bottom-left),
// set by the host.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>Where the mouse is; the setter is for the host (not in Unity's API).</summary>
        public static Vector3 mousePosition { get; set; }
    }
}
