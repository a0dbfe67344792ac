// Stand-in for Unity's UnityEngine.Collider (not the real engine): every collider is an axis-aligned box.
// Live colliders (woken in a scene, not prefab assets) are kept in a registry that Physics queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private static readonly List<Collider> live = new List<Collider>();

        static Collider()
        {
            Host.Resetting += () => live.Clear();
        }

        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>World-space box: the local box (LocalCenter, LocalSize) moved, turned and scaled by the transform, made axis-aligned.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 half = Vector3.Scale(LocalSize, scale) * 0.5f;
                Vector3 center = t.position + t.rotation * Vector3.Scale(LocalCenter, scale);
                Quaternion r = t.rotation;
                // extents of a turned box: sum of the absolute turned half axes
                Vector3 ax = r * new Vector3(half.x, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, half.y, 0f);
                Vector3 az = r * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(center, ext * 2f);
            }
        }

        /// <summary>Centre of the box in the transform's space (zero for a plain collider).</summary>
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        /// <summary>Size of the box in the transform's space (zero for a plain collider).</summary>
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

        /// <summary>The registered colliders that queries may hit now: enabled, not destroyed, on an active object.</summary>
        internal static List<Collider> Active(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            live.RemoveAll(c => c == null);
            foreach (Collider c in live)
            {
                GameObject go = c.gameObject;
                if (c.m_Enabled && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        private void Awake()
        {
            if (!live.Contains(this))
            {
                live.Add(this);
            }
        }

        private void OnDestroy()
        {
            live.Remove(this);
        }
    }
}
