// Stand-in for Unity's UnityEngine.Plane (not the real engine): a plane as a unit normal and a distance
// (points p on it satisfy Dot(normal, p) + distance == 0; the normal side is positive).
namespace UnityEngine
{
    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public Vector3 normal { get; }

        public float distance { get; }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(normal, point) + distance;
        }
    }
}
