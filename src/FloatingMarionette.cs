/*
 * Keeps a floating marionette's head hovering above walkable floor and trailing a NavMeshAgent,
 * using physics forces rather than setting positions directly. Start subscribes to the health
 * component so that destroying the body also destroys the puppet object. While alive, FixedUpdate
 * first checks how far the head has drifted from the agent and resets the rig when it is too far.
 * Otherwise it casts a ray down from the head and, over a shallow enough floor, applies a lift
 * force, steers the agent toward the floor point, pulls the head toward the agent and turns the
 * head toward the puppet's aim point.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;

public class FloatingMarionette : MarionettePuppet
{
    [TabGroup("References")]
    public HealthComponent Health;
    [TabGroup("References")]
    public Rigidbody Head;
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
    [TabGroup("Move towards agent")]
    public float MoveTowardsAgentForceScale;
    [TabGroup("Move towards agent")]
    public float MaxAgentDistance;
    public float TeleportBackDistance;
    public float MaxZDistance;
    [TabGroup("Move towards agent")]
    public float AgentLerpSpeed;
    [TabGroup("Move towards agent")]
    public AnimationCurve MoveTowardsAgentForce;
    [TabGroup("Keep head upright")]
    public float ForceScale;


    private void Start()
    {
        Health.OnBodyDestroyed += BodyDestroyed;
    }
    /// <summary>
    /// Destroys the whole Puppet game object, not only this component, so everything under that
    /// object goes with it.
    /// </summary>
    private void BodyDestroyed(HealthComponent HealthComponent)
    {
        Destroy(Puppet.gameObject);
    }
    private void FixedUpdate()
    {
        // While dead the body gets no forces, so it falls freely.
        if (!Health.Alive)
        {
            return;
        }
        float drift = (Head.transform.position - agent.nextPosition).magnitude;
        // When the head is more than TeleportBackDistance from the agent, the rig is reset and
        // nothing else runs this step.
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

        RaycastHit hit = new RaycastHit();
        Ray r = new Ray(Head.transform.position, Vector3.down);
        // The ray is only PuppetHeight long, so a head higher than that above the floor gets no
        // lift, steering or turning this step.
        if (Physics.Raycast(r, out hit, PuppetHeight, StandableFloor))
        {
            float distanceToGround = (hit.point - Head.transform.position).magnitude;
            // A dot product above 0.6 means the floor normal is within about 53 degrees of
            // straight up; steeper surfaces give no support.
            if (Vector3.Dot(hit.normal, Vector3.up) > 0.6f)
            {
                // The lift curve is sampled at the head's height as a fraction of PuppetHeight;
                // for example, with PuppetHeight 2 and a hit 1.5 below, it reads the curve at
                // 0.75.
                Head.AddForceAtPosition(Vector3.up * Force.Evaluate(distanceToGround / PuppetHeight) * ForceScale, Head.position + Vector3.up, ForceMode.Force);
                Head.AddForce(Jumpiness.Evaluate(Time.time) * Vector3.up, ForceMode.Force);

                Vector3 hitPoint = hit.point;
                Vector3 agentDisplacement = -hitPoint + agent.nextPosition;
                float agentDistance = agentDisplacement.magnitude;

                float rayYOffset = hitPoint.y - agent.nextPosition.y;
                Debug.DrawRay(hit.point, hit.normal, Color.white);
                // When the floor hit and the agent differ in height by more than MaxZDistance, the
                // agent is warped onto the hit point and the rest of the step is skipped; the red
                // and yellow lines show its position before and after the warp.
                if (Mathf.Abs(rayYOffset) > MaxZDistance)
                {
                    Debug.DrawLine(agent.nextPosition, hitPoint, Color.red, 0.1f);
                    agent.Warp(hitPoint);
                    Debug.DrawLine(agent.nextPosition, hitPoint, Color.yellow, 0.1f);
                    return;
                }
                // Moves the agent a fraction of the way to the floor point each step; with
                // fixedDeltaTime 0.02 and AgentLerpSpeed 5, that is 10% of the gap.
                agent.nextPosition = Vector3.Lerp(agent.nextPosition, hitPoint, Time.fixedDeltaTime * AgentLerpSpeed);


                // The head is only pushed toward the agent while it is between half and all of
                // PuppetHeight above the floor; with height 2, that is a gap of 1 to 2.
                if (distanceToGround > 0.5f * PuppetHeight && distanceToGround < PuppetHeight * 1f)
                {
                    Head.AddForceAtPosition(
                        agentDisplacement.normalized * MoveTowardsAgentForceScale * MoveTowardsAgentForce.Evaluate(agentDistance / MaxAgentDistance), transform.position + transform.forward,
                        ForceMode.Force);

                    //Look at point
                    Vector3 lookAtOffset = Puppet.State.AimAt - Head.transform.position;
                    if (lookAtOffset.magnitude > 0.5f)
                    {
                        lookAtOffset.y = 0;
                        lookAtOffset.Normalize();
                        Vector3 headForward = Head.transform.forward;
                        headForward.y = 0;
                        // Scales the push by how far the head is from facing the target: it is 0
                        // when aligned, 1 at right angles and 2 when facing away.
                        lookAtOffset *= 1 - Vector3.Dot(lookAtOffset, headForward);

                        Vector3 crossVectorPoint = Vector3.Cross(lookAtOffset, Vector3.up).normalized;
                        // Equal and opposite forces on either side of the head form a couple,
                        // which turns it about the vertical axis without moving it sideways.
                        Head.AddForceAtPosition(lookAtOffset * 20, crossVectorPoint + Head.transform.position, ForceMode.Acceleration);
                        Head.AddForceAtPosition(-lookAtOffset * 20, -crossVectorPoint + Head.transform.position, ForceMode.Acceleration);
                    }
                }
            }
        }
    }
    private bool IsStuck()
    {
        return false;
    }
    /// <summary>
    /// Zeroes every child body's motion and places the head 1.5 times PuppetHeight above the agent,
    /// so it drops back into hovering range.
    /// </summary>
    private void ResetPuppet()
    {
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var b in bodies)
        {
            b.velocity = Vector3.zero;
            b.angularVelocity = Vector3.zero;
        }

        Head.transform.position = agent.nextPosition + Vector3.up * PuppetHeight * 1.5f;
    }
}
