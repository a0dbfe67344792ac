// Stand-in for Unity's UnityEngine.Camera (not the real engine): a perspective camera looking along its transform's
// forward, with the aspect of the Screen. Camera.main is the enabled camera tagged "MainCamera", else the first enabled one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> live = new List<Camera>();

        static Camera()
        {
            Host.Resetting += () => live.Clear();
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; } = 0.3f;

        public float farClipPlane { get; } = 1000f;

        /// <summary>Width divided by height, from the Screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public static Camera main
        {
            get
            {
                Camera first = null;
                live.RemoveAll(c => c == null);
                foreach (Camera c in live)
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        /// <summary>
        /// The ray from the camera through a screen point (pixels, origin bottom-left); it starts on the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tanY = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float tanX = tanY * aspect;
            float nx = Screen.width > 0 ? 2f * pos.x / Screen.width - 1f : 0f;
            float ny = Screen.height > 0 ? 2f * pos.y / Screen.height - 1f : 0f;
            Vector3 local = new Vector3(nx * tanX, ny * tanY, 1f);
            Transform t = transform;
            Vector3 direction = t.rotation * local;
            return new Ray(t.position + direction * nearClipPlane, direction);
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
