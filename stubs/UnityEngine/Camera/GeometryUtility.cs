// Stand-in for Unity's UnityEngine.GeometryUtility (not the real engine): the camera's view frustum as six planes
// (normals pointing inside) and a box-against-planes test.
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>Planes in Unity's order: left, right, bottom, top, near, far.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Quaternion r = t.rotation;
            Vector3 p = t.position;
            Vector3 forward = r * Vector3.forward;
            float tanY = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float tanX = tanY * camera.aspect;
            return new[]
            {
                new Plane(r * new Vector3(1f, 0f, tanX), p),
                new Plane(r * new Vector3(-1f, 0f, tanX), p),
                new Plane(r * new Vector3(0f, 1f, tanY), p),
                new Plane(r * new Vector3(0f, -1f, tanY), p),
                new Plane(forward, p + forward * camera.nearClipPlane),
                new Plane(-forward, p + forward * camera.farClipPlane)
            };
        }

        /// <summary>True when the box is inside or crosses every plane (false when wholly behind one of them).</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center;
            Vector3 e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
                if (plane.GetDistanceToPoint(c) + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
