/*
 * Keeps a separate marionette object tied to this puppet through joints whose connected bodies are
 * recorded at start. On death only the bounding collider is switched off. On resurrection the
 * collider comes back, the object moves to the middle point and each recorded body is reattached
 * to its joint.
 */
using UnityEngine;

public class Marionette : MonoBehaviour {
    public Joint[] Joints;
    private struct JointDataContainer {
        public Joint Joint;
        public Rigidbody Body;
    }
    private JointDataContainer[] JointData;

    public GameObject MarionettePuppet;
    public Transform MarionetteMiddlePoint;

    private Collider BoundingCollider;

    private Puppet Puppet;

    private void Start() {
        // Moving the marionette object up to this object's parent lets it move on its own, so
        // OnDestroy has to destroy it explicitly.
        MarionettePuppet.transform.parent = transform.parent;
        BoundingCollider = GetComponent<Collider>();
        Puppet = GetComponent<Puppet>();
        Puppet.Health.OnKilled += PuppetKilled;
        Puppet.Health.OnResurrected += Health_OnResurrected;
        // Entries match Joints by index, so Joints must keep its length after Start or
        // resurrection will pair joints with the wrong bodies or run past the array.
        JointData = new JointDataContainer[Joints.Length];
        for(int i = 0; i < Joints.Length; i++) {
            JointData[i].Joint = Joints[i];
            JointData[i].Body = Joints[i].connectedBody;
        }
    }

    private void Health_OnResurrected(HealthComponent HealthComponent) {
        BoundingCollider.enabled = true;
        transform.position = MarionetteMiddlePoint.position;
        for(int i = 0; i < Joints.Length; i++) {
            Joints[i].connectedBody = JointData[i].Body;
        }
    }

    private void PuppetKilled(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent) {
        BoundingCollider.enabled = false;
    }

    public void OnDestroy() {
        Puppet.Health.OnKilled -= PuppetKilled;
        Puppet.Health.OnResurrected -= Health_OnResurrected;
        Destroy(this.MarionettePuppet.gameObject);
    }

}
