// Stand-in for Unity's UnityEngine.AI.NavMeshAgent (not the real engine): moves in a straight line toward its
// destination at up to speed (gaining speed at acceleration, turning at angularSpeed around the vertical) in its own
// Update, keeps its simulated position in nextPosition and puts the transform there.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        // run-time state: not copied by Instantiate (the settings are)
        [NonSerialized] private Vector3 m_NextPosition;
        [NonSerialized] private Vector3 m_LastWritten;
        [NonSerialized] private bool m_Placed;
        [NonSerialized] private float m_CurrentSpeed;
        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;

        public float acceleration { get; set; } = 8f;

        /// <summary>Degrees per second.</summary>
        public float angularSpeed { get; set; } = 120f;

        /// <summary>The agent's simulated position; the transform follows it.</summary>
        public Vector3 nextPosition
        {
            get
            {
                Place();
                return m_NextPosition;
            }
            set
            {
                Place();
                m_NextPosition = value;
                transform.position = value;
                m_LastWritten = value;
            }
        }

        /// <summary>False (and nothing happens) when the agent is disabled or its object inactive, as in Unity.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Place();
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>Moves the agent (and transform) there at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            m_Placed = true;
            m_HasPath = false;
            m_CurrentSpeed = 0f;
            nextPosition = newPosition;
            return true;
        }

        // the agent starts where its transform is
        private void Place()
        {
            if (!m_Placed)
            {
                m_Placed = true;
                m_NextPosition = transform.position;
                m_LastWritten = m_NextPosition;
            }
        }

        // an agent that is (re)enabled starts afresh where its transform is, without a path
        private void OnEnable()
        {
            m_Placed = false;
            m_HasPath = false;
            m_CurrentSpeed = 0f;
            Place();
        }

        private void Update()
        {
            Place();
            if ((transform.position - m_LastWritten).sqrMagnitude > 1e-10f)
            {
                // something else moved the transform: the agent follows it
                m_NextPosition = transform.position;
                m_LastWritten = m_NextPosition;
            }
            float dt = Time.deltaTime;
            Vector3 toTarget = m_Destination - m_NextPosition;
            float distance = toTarget.magnitude;
            if (!m_HasPath || dt <= 0f || distance < 1e-4f)
            {
                m_CurrentSpeed = 0f;
                return;
            }
            m_CurrentSpeed = Mathf.Min(speed, m_CurrentSpeed + acceleration * dt);
            Vector3 direction = toTarget / distance;
            nextPosition = m_NextPosition + direction * Mathf.Min(m_CurrentSpeed * dt, distance);
            Turn(direction, dt);
        }

        // turns the transform about the vertical toward the direction, at most angularSpeed * dt degrees
        private void Turn(Vector3 direction, float dt)
        {
            if (direction.x * direction.x + direction.z * direction.z < 1e-8f)
            {
                return;
            }
            float current = transform.rotation.eulerAngles.y;
            float wanted = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            float delta = ((wanted - current) % 360f + 540f) % 360f - 180f;
            float maxTurn = angularSpeed * dt;
            transform.rotation = Quaternion.Euler(0f, current + Mathf.Clamp(delta, -maxTurn, maxTurn), 0f);
        }
    }
}
