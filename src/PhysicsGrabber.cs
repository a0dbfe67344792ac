/*
 * Drags a picked-up object toward this object with a spring force each physics step. PickUp stores
 * the object, subscribes to its destruction and turns on the cursor and pickup particle effects.
 * FixedUpdate then pulls it until Drop is called, directly, when the object is destroyed, or when
 * a joint on this object breaks. Drop reverses each step of PickUp.
 */
using UnityEngine;

public class PhysicsGrabber : MonoBehaviour
{
    public ParticleSystem CursorParticleSystem;
    public ParticleSystem PickupableParticleSystem;
    private Rigidbody body;
    public Pickupable PickedUpObject;
    public float Spring;
    public AnimationCurve SpringCurve;

    private void Start()
    {
        body = GetComponent<Rigidbody>();
    }

    private void StartDragging(Pickupable pickup)
    {
        var CursorEmission = CursorParticleSystem.emission;
        CursorEmission.enabled = true;
        PickupableParticleSystem.transform.parent = pickup.transform;
        PickupableParticleSystem.transform.SetParent(pickup.transform, true);
        // Uses only the x axis of the pickup's lossyScale; a world scale of 2 gives local scale 0.5
        // on all axes.
        PickupableParticleSystem.transform.localScale = 1f / pickup.transform.lossyScale.x * Vector3.one;
        // The pickup effect starts at the grabber's position, and FixedUpdate applies the force at
        // this point.
        PickupableParticleSystem.transform.position = transform.position;
        var PickupableEmission = PickupableParticleSystem.emission;
        PickupableEmission.enabled = true;
    }
    private void StopDragging(Pickupable pickup)
    {
        var CursorEmission = CursorParticleSystem.emission;
        CursorEmission.enabled = false;
        var PickupableEmission = PickupableParticleSystem.emission;
        PickupableEmission.enabled = false;
        PickupableParticleSystem.transform.parent = transform;
        PickupableParticleSystem.transform.localScale = Vector3.one;
        PickupableParticleSystem.transform.position = transform.position;
    }


    public void PickUp(Pickupable pickup)
    {
        PickedUpObject = pickup;
        // Lets the grabber release the object when the object is destroyed; Drop removes this
        // handler.
        PickedUpObject.OnDestroyed += PickedUpObjectDestroyed;

        pickup.Pickup(); 
        
        StartDragging(pickup);
    }

    public void FixedUpdate()
    {
        if (PickedUpObject != null)
        {
            Vector3 Offset = transform.position - PickedUpObject.transform.position;
            // The distance is clamped to 0–2 before the curve is read, so an offset of 3.5
            // evaluates the curve at 2.
            float SpringFactor = SpringCurve.Evaluate(Mathf.Clamp(Offset.magnitude, 0, 2));
            // Applying the force at the grab point rather than the centre of mass can also turn
            // the object.
            PickedUpObject.Rigidbody.AddForceAtPosition(Offset.normalized * Spring * SpringFactor, PickupableParticleSystem.transform.position);
        }
    }

    private void PickedUpObjectDestroyed(Pickupable pickup){
        Drop(); 
    }

    /// <summary>
    /// Needs a held object, since PickedUpObject is used before any null check; it is cleared only
    /// after the handler is removed.
    /// </summary>
    public void Drop()
    {
        PickedUpObject.Drop();
        StopDragging(PickedUpObject);
        PickedUpObject.OnDestroyed -= PickedUpObjectDestroyed; 
        PickedUpObject = null;
    }

    /// <summary>
    /// Unity calls this when a joint on this object breaks, which releases the held object.
    /// </summary>
    private void OnJointBreak(float breakForce)
    {
        Drop(); 
    }
}
