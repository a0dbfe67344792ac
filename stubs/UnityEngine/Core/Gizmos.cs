// Stand-in for Unity's UnityEngine.Gizmos (not the real engine): editor drawing, which does nothing here
// (OnDrawGizmos is never called).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
