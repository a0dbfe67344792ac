// Stand-in for Unity's UnityEngine.ForceMode (not the real engine): how Rigidbody.AddForce reads its vector.
namespace UnityEngine
{
    public enum ForceMode
    {
        /// <summary>A force (mass-dependent), applied over one fixed step.</summary>
        Force = 0,
        /// <summary>An acceleration (ignores mass), applied over one fixed step.</summary>
        Acceleration = 5,
        /// <summary>An impulse (mass-dependent), applied at once.</summary>
        Impulse = 1
    }
}
