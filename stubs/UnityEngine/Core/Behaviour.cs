// Stand-in for Unity's UnityEngine.Behaviour (not the real engine): a component that can be enabled and disabled,
// getting OnEnable/OnDisable, and Start/Update/FixedUpdate/LateUpdate only while enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }
    }
}
