// Stand-in for Unity's UnityEngine.RaycastHit (not the real engine): where a ray met a collider's box.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.collider = collider;
        }

        public Vector3 point { get; }

        /// <summary>The outward normal of the box face that was hit.</summary>
        public Vector3 normal { get; }

        public float distance { get; }

        public Collider collider { get; }
    }
}
