// Stand-in for Unity's UnityEngine.Cursor and CursorLockMode (not the real engine): keeps the visibility and lock
// state it is given.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Confined = 2
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
