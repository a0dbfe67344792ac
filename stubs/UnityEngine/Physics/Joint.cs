// Stand-in for Unity's UnityEngine.Joint and FixedJoint (not the real engine): joints only hold the body they
// are connected to; they constrain nothing.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint
    {
    }
}
