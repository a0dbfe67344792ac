// Stand-in for Unity's UnityEngine.RaycastHit (not the real engine): where a ray met a collider's box.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, Vector3 normal, Collider collider)
        {
            this.point = point;
            this.normal = normal;
            this.collider = collider;
        }

        public Vector3 point { get; }

        /// <summary>The outward normal of the box face that was hit.</summary>
        public Vector3 normal { get; }

        public Collider collider { get; }
    }
}
