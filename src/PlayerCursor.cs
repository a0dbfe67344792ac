/*
 * Each physics step, moves a cursor rigidbody onto the surface under the UI pointer's ray and
 * tracks which hoverable object that ray touches, calling exit on the old one before enter on the
 * new one. Puppet, chest and pickupable queries are on-demand raycasts along the same ray or a
 * sphere overlap at the body's position. GroundHitPosition, written by MoveToCursor, also places
 * the hover particle effect.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PlayerCursor : MonoBehaviour {

    public LayerMask HitMask;
    public LayerMask HitMaskExtended;
    public LayerMask CharacterHitMask;
    public LayerMask PickupableHitMask;
    public LayerMask ItemHitMask;
    public float HoverOverGround;
    public LayerMask HoverableMask;
    private Rigidbody body;
    private ICursorHoverable CurrentSelected;
    public float CloseDistance;
    public ParticleSystem HoverEffect;

    [System.NonSerialized]public Vector3 GroundHitPosition;

    // Start is called before the first frame update
    void Start() {
        this.body = this.GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
        // Moving first means later queries in this step see the updated body position.
        this.MoveToCursor();

        if(PlayerUserInterfaceCursor.Instance.HoverOverGameArea) {
            var NowSelected = this.SelectedHoverable();
            if(this.CurrentSelected != NowSelected) {
                if(this.CurrentSelected != null) {
                    this.CurrentSelected.OnCursorExit();
                }
                if(NowSelected != null) {
                    NowSelected.OnCursorEnter();
                }
                this.CurrentSelected = NowSelected;
            }
        }
        else {
            if(this.CurrentSelected != null) {
                this.CurrentSelected.OnCursorExit();
            }
            this.CurrentSelected = null;
        }
    }


    public void MoveToCursor() {
        RaycastHit hit;
        // HitMask is tried first and HitMaskExtended only when it misses, both within 100 units;
        // if both miss, the body stays put and GroundHitPosition keeps its last value.
        if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.HitMask)) {
            // Lifts the body off the surface along its normal; a hit at (0,0,0) with an upward
            // normal and HoverOverGround 0.5 puts it at (0,0.5,0).
            this.body.MovePosition(hit.point + hit.normal * HoverOverGround);
            this.GroundHitPosition = hit.point;
        }
        else if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.HitMaskExtended)) {
            this.body.MovePosition(hit.point + hit.normal * HoverOverGround);
            this.GroundHitPosition = hit.point;
        }
        this.HoverEffect.transform.position = this.GroundHitPosition;
    }

    public Puppet ClosestPuppet(List<Puppet> Ignore = null, List<Faction> owningFaction=null, bool AliveState = true) {

        var HitColliders = Physics.OverlapSphere(this.transform.position, CloseDistance, this.CharacterHitMask);
        // Starting at CloseDistance means a candidate must be strictly nearer than that; on equal
        // distances the first one found is kept.
        float CurrentDistance = CloseDistance;
        Puppet Closest = null;
        foreach(var Col in HitColliders) {
            // Several colliders of one puppet can match, so the same puppet may be measured more
            // than once without changing the result.
            MarionettePuppet Marionette = Col.GetComponentInParent<MarionettePuppet>();
            Puppet Pupp = null;
            if(Marionette) {
                Pupp = Marionette.Puppet;
            }

            if(Pupp && Pupp.Health.Alive == AliveState) {
                if(owningFaction == null || (owningFaction.Contains(Pupp.OwningPlayer) && (Ignore==null || !Ignore.Contains(Pupp)))) {
                    float Dist = HelperFunctions.DistanceBetween(Pupp, this.gameObject);
                    if(Dist < CurrentDistance) {
                        Closest = Pupp;
                        CurrentDistance = Dist;
                    }
                }
            }
        }
        return Closest;
    }

    public ICursorHoverable SelectedHoverable() {
        RaycastHit hit;
        if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.HoverableMask)) {
            // The hit collider itself is checked before its parents, so a hoverable on a child
            // wins over one higher up.
            ICursorHoverable Hoverable = hit.collider.GetComponent<ICursorHoverable>();
            if(Hoverable != null) {
                return Hoverable;
            }
            Hoverable = hit.collider.GetComponentInParent<ICursorHoverable>();
            return Hoverable;
        }
        return null;
    }

    public Puppet SelectedPuppet() {
        RaycastHit hit;
        if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.CharacterHitMask)) {
            var Marionette = hit.collider.GetComponentInParent<MarionettePuppet>();
            if(Marionette) {
                return Marionette.Puppet;
            }
        }
        return null;
    }

    public ItemChest SelectedItemChest() {
        RaycastHit hit;
        if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.ItemHitMask)) {
            return ItemChest.ToItemChest(hit.collider.gameObject);
        }
        return null;
    }

    public Pickupable SelectedPickupable() {
        RaycastHit hit;
        if(Physics.Raycast(PlayerUserInterfaceCursor.Instance.ToRay(), out hit, 100f, this.PickupableHitMask)) {
            var Pickup = hit.collider.GetComponent<Pickupable>();
            if(!Pickup) {
                Pickup = hit.collider.GetComponentInParent<Pickupable>();
            }
            return Pickup;
        }
        return null;
    }

    public void HoverVisible(bool visible) {
        var Emit = this.HoverEffect.emission;
        // The emission module is a handle to the particle system, so setting enabled on this local
        // copy still changes the effect.
        Emit.enabled = visible;
    }
}
