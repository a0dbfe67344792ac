// Stand-in for Unity's UnityEngine.Rigidbody (not the real engine): a body of mass 1 and unit inertia that turns the
// forces it is given into velocity and moves its transform at the fixed step. No gravity, no drag, no collisions.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // Unity's default mass and maximum angular speed (radians per second)
        private const float Mass = 1f;
        private const float MaxAngularVelocity = 7f;

        // run-time state: not copied by Instantiate (the settings are)
        [NonSerialized] private bool m_HasTarget;
        [NonSerialized] private Vector3 m_Target;

        [field: NonSerialized]
        public Vector3 velocity { get; set; }

        /// <summary>Radians per second around each world axis.</summary>
        [field: NonSerialized]
        public Vector3 angularVelocity { get; set; }

        /// <summary>A kinematic body is not moved by forces or velocity, only by MovePosition and its transform.</summary>
        public bool isKinematic { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
        }

        /// <summary>Moves the body to the position at the next fixed step.</summary>
        public void MovePosition(Vector3 position)
        {
            m_Target = position;
            m_HasTarget = true;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            velocity += VelocityChange(force, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForceAtPosition(force, position, ForceMode.Force);
        }

        /// <summary>The force moves the body and, off its centre, turns it as well (torque = arm x force).</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            velocity += VelocityChange(force, mode);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            Vector3 w = angularVelocity + VelocityChange(torque, mode);
            if (w.magnitude > MaxAngularVelocity)
            {
                w = w.normalized * MaxAngularVelocity;
            }
            angularVelocity = w;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        /// <summary>
        /// Pushes the body away from the explosion, weaker with distance (linearly to 0 at the radius, none beyond;
        /// full force when the radius is 0). The upwards modifier moves the explosion centre that far down.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 here = transform.position;
            float distance = (here - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = here - (explosionPosition - Vector3.up * upwardsModifier);
            if (direction.sqrMagnitude < 1e-10f)
            {
                direction = Vector3.up;
            }
            AddForce(direction.normalized * explosionForce * falloff, mode);
        }

        // velocity change the force gives over one fixed step (Force, Acceleration) or at once (Impulse)
        private static Vector3 VelocityChange(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return force * (Time.fixedDeltaTime / Mass);
                case ForceMode.Acceleration:
                    return force * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return force / Mass;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        private void FixedUpdate()
        {
            Transform t = transform;
            float dt = Time.fixedDeltaTime;
            if (m_HasTarget)
            {
                t.position = m_Target;
                m_HasTarget = false;
            }
            if (isKinematic)
            {
                return;
            }
            t.position = t.position + velocity * dt;
            Vector3 w = angularVelocity;
            float speed = w.magnitude;
            if (speed > 1e-6f)
            {
                t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
            }
        }
    }
}
