/*
 * Drives a ragdoll marionette along a NavMeshAgent with physics forces, with the same hover,
 * follow and turn scheme as the floating marionette, plus feet and a hip. Each FixedUpdate first
 * decides whether the puppet's collider is inside the main camera's planes. Off screen, every
 * rigidbody is made kinematic and the rig is parented under the puppet so it simply follows it. On
 * screen and alive, it checks for drift and stuck feet, pulls the feet down, lifts the head,
 * steers the agent to the floor and pushes the hip toward the agent. Health events rebuild the rig
 * as a loose ragdoll on death and move the agent to the hip on resurrection.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;

public class MarionetteAgent : MarionettePuppet
{
    [TabGroup("References")]
    public Rigidbody Head;
    [TabGroup("References")]
    public Rigidbody Hip;
    [TabGroup("References")]
    public Rigidbody LeftFoot;
    [TabGroup("References")]
    public Rigidbody RightFoot;
    [TabGroup("References")]
    public NavMeshAgent agent;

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
    [TabGroup("Move towards agent")]
    public AnimationCurve MoveTowardsAgentForce;
    public float MaxZDistance;
    public float TeleportBackDistance;
    public float LookAtForce;
    [TabGroup("References")]
    public HealthComponent Health;
    private bool Optimized;
    public LayerMask StuckDetectionMask;


    private void Start()
    {
        Health.OnResurrected += Resurrected;
        Health.OnBodyDestroyed += BodyDestroyed;
    }

    private void BodyDestroyed(HealthComponent HealthComponent)
    {
        // Physics is turned back on first, so the bodies that are unparented and unjointed below
        // fall freely instead of staying kinematic.
        TurnOnPhysics();
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.transform.parent = this.transform;
        }
        Joint[] joints = GetComponentsInChildren<Joint>();
        foreach (var joint in joints)
        {
            Destroy(joint);
        }
        // Removing this component stops all further FixedUpdate control over the loose bodies.
        Destroy(this);
    }

    private void Resurrected(HealthComponent HealthComponent)
    {
        // Moves the agent to the body's current position so the revived rig is not reset or
        // dragged back to where the agent was.
        agent.nextPosition = Hip.transform.position;
    }



    /// <summary>
    /// The Optimized flag makes repeated calls do nothing. Parenting this rig under the puppet lets
    /// the kinematic bodies follow the agent-driven puppet with no simulation.
    /// </summary>
    private void OptimizeAwayPhysics()
    {
        if (Optimized)
        {
            return;
        }

        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.isKinematic = true;
        }
        transform.parent = Puppet.transform;
        Optimized = true;
    }

    /// <summary>
    /// Undoes OptimizeAwayPhysics by making the bodies dynamic and moving the rig back beside the
    /// puppet under the puppet's parent.
    /// </summary>
    private void TurnOnPhysics()
    {
        if (!Optimized)
        {
            return;
        }

        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.isKinematic = false;
        }
        transform.parent = Puppet.transform.parent;
        Optimized = false;
    }
    private bool ShouldOptimize()
    {
        // TestPlanesAABB returns true when the collider bounds touch the volume bounded by the
        // camera planes, so this is true only when the puppet is outside that volume.
        return !GeometryUtility.TestPlanesAABB(MainCamera.Instance.Planes, Puppet.Collider.bounds);
    }

    private void FixedUpdate()
    {
        // An optimized rig only checks whether it has come back into view; physics is restored
        // that step, and forces start the step after.
        if (Optimized)
        {
            if (!ShouldOptimize())
            {
                TurnOnPhysics();
            }
            return;
        }
        if (ShouldOptimize())
        {
            OptimizeAwayPhysics();
            return;
        }
        if (!Health.Alive || Optimized)
        {
            return;
        }
        // Drift is measured from the hip, which carries the body here, rather than from the head.
        float drift = (Hip.transform.position - agent.nextPosition).magnitude;
        if (drift > TeleportBackDistance)
        {
            ResetPuppet();
            return;
        }
        if (IsStuck())
        {
            Debug.Log(Puppet.name + " is stuck to ground!");
            ResetPuppet();
            return;
        }

        // Pulling both feet down each step keeps the legs under the body while the head is lifted.
        LeftFoot.AddForce(Vector3.down * FootDownForce, ForceMode.Acceleration);
        RightFoot.AddForce(Vector3.down * FootDownForce, ForceMode.Acceleration);

        RaycastHit hit = new RaycastHit();
        Ray r = new Ray(Head.transform.position, Vector3.down);
        if (Physics.Raycast(r, out hit, PuppetHeight, StandableFloor))
        {
            float distanceToGround = (hit.point - Head.transform.position).magnitude;
            if (Vector3.Dot(hit.normal, Vector3.up) > 0.6f)
            {
                Head.AddForceAtPosition(Vector3.up * Force.Evaluate(distanceToGround / PuppetHeight) * ForceScale, Head.position + Vector3.up, ForceMode.Force);
                // The time-based jump curve pushes the hip, so the whole body bobs rather than
                // only the head.
                Hip.AddForce(Jumpiness.Evaluate(Time.time) * Vector3.up, ForceMode.Force);

                Vector3 hitPoint = hit.point;
                // The vector points from the floor point to the agent, so forces along it pull the
                // body toward the agent.
                Vector3 agentDisplacement = -hitPoint + agent.nextPosition;
                float agentDistance = agentDisplacement.magnitude;

                float rayYOffset = hitPoint.y - agent.nextPosition.y;
                Debug.DrawRay(hit.point, hit.normal, Color.white);
                if (Mathf.Abs(rayYOffset) > MaxZDistance)
                {
                    Debug.DrawLine(agent.nextPosition, hitPoint, Color.red, 0.1f);
                    agent.Warp(hitPoint);
                    Debug.DrawLine(agent.nextPosition, hitPoint, Color.yellow, 0.1f);
                    return;
                }
                agent.nextPosition = Vector3.Lerp(agent.nextPosition, hitPoint, Time.fixedDeltaTime * AgentLerpSpeed);


                if (distanceToGround > 0.5f * PuppetHeight && distanceToGround < PuppetHeight * 1f)
                {
                    // The move force is looked up on its curve at agent distance divided by
                    // MaxAgentDistance; for example, with a distance of 1 and a maximum of 4, it
                    // reads the curve at 0.25.
                    Hip.AddForceAtPosition(
                        agentDisplacement.normalized * MoveTowardsAgentForceScale * MoveTowardsAgentForce.Evaluate(agentDistance / MaxAgentDistance), transform.position + transform.forward,
                        ForceMode.Force);


                    Vector3 lookAtOffset = Puppet.State.AimAt - Head.transform.position;
                    // Targets within 0.5 of the head do not turn it, which stops spinning when the
                    // aim point is almost at the head.
                    if (lookAtOffset.magnitude > 0.5f)
                    {
                        lookAtOffset.y = 0;
                        lookAtOffset.Normalize();
                        Vector3 headForward = Head.transform.forward;
                        headForward.y = 0;
                        lookAtOffset *= 1 - Vector3.Dot(lookAtOffset, headForward);

                        Vector3 crossVectorPoint = Vector3.Cross(lookAtOffset, Vector3.up).normalized;
                        Head.AddForceAtPosition(lookAtOffset * 20, crossVectorPoint + Head.transform.position, ForceMode.Acceleration);
                        Head.AddForceAtPosition(-lookAtOffset * 20, -crossVectorPoint + Head.transform.position, ForceMode.Acceleration);
                    }
                }
            }
        }
    }
    private bool IsStuck()
    {
        // Each ray starts 2.4 above the puppet's root, straight over a foot, and ends at that
        // foot. A hit on StuckDetectionMask between them means that foot is inside or under
        // geometry.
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
    private void ResetPuppet()
    {
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.velocity = Vector3.zero;
            b.angularVelocity = Vector3.zero;
        }

        // The hip is placed 1.5 times PuppetHeight above the agent, so the next downward ray can
        // reach the floor again as the body settles.
        Hip.transform.position = agent.nextPosition + Vector3.up * PuppetHeight * 1.5f;
    }
}
