// Stand-in for Unity's UnityEngine.Physics (not the real engine): queries against the axis-aligned boxes of the
// enabled colliders on active scene objects whose layer is in the mask (Collider keeps the registry).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest box face the ray enters within maxDistance. As in Unity, a box that contains the ray's
        /// origin is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float nearest = maxDistance;
            foreach (Collider c in Collider.Active(layerMask))
            {
                float distance;
                Vector3 normal;
                if (EnterBox(c.bounds, ray.origin, ray.direction, out distance, out normal) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(ray.GetPoint(distance), normal, c);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Raycast from start toward end, as far as end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        /// <summary>The colliders whose box comes within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Collider.Active(layerMask))
            {
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>The colliders whose box overlaps the turned box (centre, half extents, rotation).</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3[] axes = { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward };
            float[] half = { Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z) };
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Collider.Active(layerMask))
            {
                if (BoxesOverlap(center, axes, half, c.bounds))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        // slab test: distance at which the ray enters the box from outside, and that face's normal
        private static bool EnterBox(Bounds box, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis);
                float d = Get(direction, axis);
                float min = Get(lo, axis);
                float max = Get(hi, axis);
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < min || o > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t0 = (min - o) / d;
                float t1 = (max - o) / d;
                // entering through the min face when moving up the axis, else through the max face
                float sign = d > 0f ? -1f : 1f;
                if (t0 > t1)
                {
                    float s = t0;
                    t0 = t1;
                    t1 = s;
                }
                if (t0 > enter)
                {
                    enter = t0;
                    enterAxis = axis;
                    enterSign = sign;
                }
                exit = Math.Min(exit, t1);
            }
            if (enterAxis < 0 || enter < 0f || enter > exit)
            {
                return false;
            }
            distance = enter;
            normal = enterAxis == 0 ? new Vector3(enterSign, 0f, 0f) : enterAxis == 1 ? new Vector3(0f, enterSign, 0f) : new Vector3(0f, 0f, enterSign);
            return true;
        }

        // separating axis test between a turned box and an axis-aligned one
        private static bool BoxesOverlap(Vector3 center, Vector3[] axes, float[] half, Bounds box)
        {
            Vector3[] worldAxes = { Vector3.right, Vector3.up, Vector3.forward };
            Vector3 ext = box.extents;
            float[] boxHalf = { ext.x, ext.y, ext.z };
            Vector3 offset = box.center - center;
            List<Vector3> tests = new List<Vector3>(axes);
            tests.AddRange(worldAxes);
            foreach (Vector3 a in axes)
            {
                foreach (Vector3 b in worldAxes)
                {
                    Vector3 cross = Vector3.Cross(a, b);
                    if (cross.sqrMagnitude > 1e-8f)
                    {
                        tests.Add(cross);
                    }
                }
            }
            foreach (Vector3 l in tests)
            {
                float ra = 0f;
                float rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += half[i] * Math.Abs(Vector3.Dot(axes[i], l));
                    rb += boxHalf[i] * Math.Abs(Vector3.Dot(worldAxes[i], l));
                }
                if (Math.Abs(Vector3.Dot(offset, l)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
