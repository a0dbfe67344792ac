/*
 * Spawns a copy of this attachment at a socket and parents it to the socket, with a scale that
 * cancels the marionette's scale. It then links the copy to the puppet's health so it can hide on
 * death and reappear on resurrection. Attach is called on the template and returns the configured
 * copy. AttachSocket subscribes the copy's handlers, and OnDestroy removes them.
 */
using UnityEngine;

public class SocketFixedAttachment : SocketAttachment
{
    FixedJoint fixedJoint;
    Puppet puppet;
    public Vector3 RotationAdjustment;
    public Vector3 PositionAdjustment;
    public bool DisableOnDeath;

    private void Awake()
    {
        fixedJoint = GetComponent<FixedJoint>();
    }

    public override SocketAttachment Attach(Socket socket,Puppet puppet, Transform Marionette)
    {
        SocketFixedAttachment newAttachment = Instantiate<SocketFixedAttachment>(this, socket.transform.position, socket.transform.rotation, Marionette);
        newAttachment.transform.parent = socket.transform;
        Vector3 scale = Marionette.transform.localScale;
        // Uses the reciprocal of the marionette's local scale, so a scale of 2 gives 0.5.
        newAttachment.transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
        // The adjustments use this template's values and are applied in the copy's local space
        // after placement.
        newAttachment.transform.Rotate(RotationAdjustment);
        newAttachment.transform.Translate(PositionAdjustment);

        newAttachment.AttachSocket(puppet);
        
        return newAttachment;
    }
    
    //Since this is a copied object, remove its health event listeners.
    public void OnDestroy()
    {
        if (puppet == null)
            return;

        puppet.Health.OnKilled -= Killed;
        puppet.Health.OnResurrected -= Resurrected;
    }

    private void Resurrected(HealthComponent HealthComponent)
    {
        if (DisableOnDeath)
            gameObject.SetActive(true);
    }

    public void AttachSocket(Puppet puppet)
    {
        this.puppet = puppet;

        puppet.Health.OnKilled += Killed;
        puppet.Health.OnResurrected += Resurrected;
    }

    private void Killed(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        if (DisableOnDeath)
            gameObject.SetActive(false);
    }
}
