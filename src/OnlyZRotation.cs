using UnityEngine;

public class OnlyZRotation : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Takes the parent's forward with world up, so any tilt in the parent is not copied.
        transform.rotation = Quaternion.LookRotation(transform.parent.forward, Vector3.up);
    }
}
