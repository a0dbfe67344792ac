/*
 * Drives the player's ragdoll directly from input fields instead of a NavMeshAgent. Each
 * FixedUpdate, while alive, pulls the feet down and moves the puppet's root to the hip. Over
 * shallow floor it lifts the head, snaps the root to the floor point and turns the head toward
 * AimPoint with a force couple. Last, it sets the hip's horizontal velocity from MoveDirection and
 * keeps its vertical velocity.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class PlayerMarionette : MarionettePuppet
{
    [TabGroup("References")]
    public Rigidbody Head;
    [TabGroup("References")]
    public Rigidbody Hip;
    [TabGroup("References")]
    public Rigidbody LeftFoot;
    [TabGroup("References")]
    public Rigidbody RightFoot;

    [TabGroup("Keep head upright")]
    public float PuppetHeight;
    [TabGroup("Keep head upright")]
    public LayerMask StandableFloor;
    [TabGroup("Keep head upright")]
    public AnimationCurve Force;
    [TabGroup("Keep head upright")]
    public AnimationCurve Jumpiness;
    [TabGroup("Keep head upright")]
    public float ForceScale;
    [TabGroup("Keep head upright")]
    public float FootDownForce = 50;
    [TabGroup("Move towards agent")]
    public float MoveTowardsAgentForceScale;
    [TabGroup("Move towards agent")]
    public float MaxAgentDistance;
    [TabGroup("Move towards agent")]
    public float AgentLerpSpeed;
    [TabGroup("References")]
    public HealthComponent Health;
    public Vector3 MoveDirection;
    [HideInInspector]
    public Vector3 AimPoint;
    public LayerMask StuckDetectionMask;

    private void FixedUpdate()
    {
        if (!Health.Alive)
        {
            return;
        }
        LeftFoot.AddForce(Vector3.down * FootDownForce, ForceMode.Acceleration);
        RightFoot.AddForce(Vector3.down * FootDownForce, ForceMode.Acceleration);


        // The root follows the hip first, so that it still tracks the body in steps where the ray
        // finds no floor; when floor is found it is moved onto it below.
        Puppet.transform.position = Hip.transform.position;
        RaycastHit hit = new RaycastHit();
        Ray r = new Ray(Head.transform.position, Vector3.down);
        if (Physics.Raycast(r, out hit, PuppetHeight, StandableFloor))
        {
            float distanceToGround = (hit.point - Head.transform.position).magnitude;
            if (Vector3.Dot(hit.normal, Vector3.up) > 0.6f)
            {
                Head.AddForceAtPosition(Vector3.up * Force.Evaluate(distanceToGround / PuppetHeight) * ForceScale, Head.position + Vector3.up, ForceMode.Force);
                Hip.AddForce(Jumpiness.Evaluate(Time.time) * Vector3.up, ForceMode.Force);

                Vector3 hitPoint = hit.point;


                Puppet.transform.position = hitPoint;

                Vector3 lookAtOffset = AimPoint - Head.transform.position;
                // Converting to head-local space makes the angle below relative to where the head
                // faces.
                lookAtOffset = Head.transform.InverseTransformDirection(lookAtOffset);
                lookAtOffset.y = 0;
                lookAtOffset.Normalize();
                // This gives a signed turn angle in degrees; a target straight ahead gives 0, and
                // one directly to the head's right (x 1, z 0) gives 90.
                float lookAtAngle = Mathf.Atan2(lookAtOffset.x, lookAtOffset.z) * Mathf.Rad2Deg;
                // Opposite forces, scaled by the angle and 100000, are applied 2 units to each
                // side of the head, turning it toward the target; the push grows with the angle.
                Head.AddForceAtPosition(-lookAtAngle * 100000 * Head.transform.forward, Head.transform.right * 2 + Head.transform.position, ForceMode.Force);
                Head.AddForceAtPosition(lookAtAngle * 100000 * Head.transform.forward, -Head.transform.right * 2 + Head.transform.position, ForceMode.Force);
            }
        }
        // The hip's horizontal velocity is set outright each step, not added as a force. A zero
        // MoveDirection normalizes to zero, which stops horizontal motion at once.
        Vector3 motionVelocity = MoveDirection.normalized * MoveTowardsAgentForceScale;
        motionVelocity.y = Hip.velocity.y;
        Hip.velocity = motionVelocity;
    }
    private void ResetPuppet()
    {
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.velocity = Vector3.zero;
            b.angularVelocity = Vector3.zero;
        }

        // Places the hip 1.5 times PuppetHeight above the puppet's root, which holds the last
        // floor point found.
        Hip.transform.position = Puppet.transform.position + Vector3.up * PuppetHeight * 1.5f;
    }
    private bool IsStuck()
    {
        Vector3 agentUp = Puppet.transform.position + Vector3.up * 2.4f;


        Vector3 left = LeftFoot.transform.position;
        left.y = agentUp.y;
        Vector3 leftDir = LeftFoot.transform.position - left;
        var leftRay = new Ray(left, leftDir.normalized);
        Vector3 right = RightFoot.transform.position;
        right.y = agentUp.y;
        Vector3 rightDir = RightFoot.transform.position - right;
        var rightRay = new Ray(right, rightDir.normalized);
        return Physics.Raycast(leftRay, leftDir.magnitude, StuckDetectionMask) || Physics.Raycast(rightRay, rightDir.magnitude, StuckDetectionMask);
    }
}
