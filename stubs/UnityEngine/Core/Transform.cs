// Stand-in for Unity's UnityEngine.Transform (not the real engine): local position, rotation and scale under a
// parent, with the world values and point/direction conversions computed through the parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform hostParent;
        [NonSerialized] internal List<Transform> hostChildren = new List<Transform>();

        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return hostParent is not null ? hostParent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = hostParent is not null ? hostParent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return hostParent is not null ? hostParent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = hostParent is not null ? Quaternion.Inverse(hostParent.rotation) * value : value; }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting eulerAngles turns the object.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        /// <summary>World scale as the product of the local scales up the chain (exact when no rotation mixes unequal axes).</summary>
        public Vector3 lossyScale
        {
            get { return hostParent is not null ? Vector3.Scale(hostParent.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting forward turns the object to face
        /// that direction.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting right turns the object so its x axis
        /// points that way.
        /// </summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return hostParent; }
            set { SetParent(value, true); }
        }

        /// <summary>With worldPositionStays the world position, rotation and scale are kept, else the local ones.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Host.Reparent(this, parent, worldPositionStays);
        }

        /// <summary>Turns by the Euler angles (degrees) about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
        }

        /// <summary>Moves along the object's own axes (rotation only, not scale).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return hostParent is not null ? hostParent.TransformPoint(inParent) : inParent;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = hostParent is not null ? hostParent.InverseTransformPoint(point) : point;
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Divide(v.x, m_LocalScale.x), Divide(v.y, m_LocalScale.y), Divide(v.z, m_LocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // the link itself (no messages); Host.Reparent adds activation changes around it
        internal void HostSetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (hostParent is not null)
            {
                if (newParent is null)
                {
                    // an object taken out of a hierarchy stays in that hierarchy's scene
                    hostGameObject.hostScene = hostGameObject.HostRoot().hostScene;
                }
                hostParent.hostChildren.Remove(this);
            }
            hostParent = newParent;
            if (newParent is not null)
            {
                newParent.hostChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent is not null ? newParent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        internal bool HostIsSelfOrAncestorOf(Transform other)
        {
            for (Transform t = other; t is not null; t = t.hostParent)
            {
                if (ReferenceEquals(t, this))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
