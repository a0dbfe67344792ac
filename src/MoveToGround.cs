/*
 * Each frame casts a ray straight down from RayCastOrigin and snaps this object to the first
 * ground hit within MaxDistance; a miss leaves it in place.
 */
using UnityEngine;

public class MoveToGround : MonoBehaviour
{
    public LayerMask GroundLayer;
    public float MaxDistance;
    public Transform RayCastOrigin;

    // Update is called once per frame
    void Update()
    {
        Ray ray = new Ray(RayCastOrigin.position, Vector3.down);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, MaxDistance, GroundLayer))
        {
            transform.position = hit.point;
        }
    }
}
