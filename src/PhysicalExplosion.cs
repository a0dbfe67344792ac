/*
 * Applies an explosion at this object's position: it finds every collider in a sphere on the
 * chosen layers, pushes their rigidbodies outward and collects hit puppets for damage.
 * Friendliness is judged against the caster's owning player, and separate flags decide whether
 * friends and enemies get knocked back or damaged.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicalExplosion : MonoBehaviour
{ 
    //just uuse OvelrlapSphere and loop over the colliders 
    public float Radius;
    public float Force;
    public float Upwards; 
    public LayerMask LayerMask;
    public bool DealDamage;
    public Elements Damage;
    public bool DamageDecay;
    public bool KnockbackEnemies;
    public bool KnockbackFriends;
    public bool DamageFriends; 
    /// <summary>
    /// The caster must not be null whenever a puppet is hit, since its owning player's friend list
    /// is read.
    /// </summary>
    public void CauseExplosion(Puppet caster)
    {
        List<Puppet> DamagedPuppets = new List<Puppet>();
      
        
        
         
        var hitObjects = Physics.OverlapSphere(transform.position, Radius, LayerMask);
        foreach (var hit in hitObjects)
        {  
            // Colliders without a Rigidbody are skipped entirely, for both force and damage.
            var rb = hit.GetComponent<Rigidbody>();
            if (rb)
            { 
                
                MarionettePuppet marionettePuppet = rb.GetComponentInParent<MarionettePuppet>(); 

                bool ignoreKnockback = false; 
                if (marionettePuppet)
                {  
                    bool friendly = caster.OwningPlayer.Friends.Contains(marionettePuppet.Puppet.OwningPlayer);
                    // Enemies are always listed, friends only with DamageFriends; the Contains
                    // check keeps a puppet whose several parts were hit from being listed twice.
                    if ((!friendly || DamageFriends && friendly) && !DamagedPuppets.Contains(marionettePuppet.Puppet))
                    {
                        DamagedPuppets.Add(marionettePuppet.Puppet);
                    } 
                    // && binds tighter than ||, so this reads (KnockbackEnemies && enemy) ||
                    // (KnockbackFriends && friend); a friend with KnockbackFriends false gets
                    // ignoreKnockback true.
                    bool knockBack = KnockbackEnemies && (!friendly) || (KnockbackFriends && friendly); 
                    ignoreKnockback = !knockBack;

                }
                // Bodies that belong to no puppet are always pushed.
                if (rb != null && !ignoreKnockback)
                {
                    rb.AddExplosionForce(Force, transform.position, Radius, Upwards, ForceMode.Impulse);
                }
            }
        }
        // Damage comes after all forces, one payload per puppet, and only with DealDamage.
        if (DealDamage)
        {
            foreach (Puppet puppet in DamagedPuppets)
            {
                puppet.Health.DealDamage(new DamagePayload {Damage = Damage, Source =  caster});  
            }
        }
    }
}
