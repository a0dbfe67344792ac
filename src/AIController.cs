using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs a minion's behaviours. Every ReevaluateRate seconds (and whenever an order asks for it)
/// behaviours whose ShouldRemove is true are dropped and the one with the highest GetPriority
/// above 0 becomes CurrentBehaviour, with EndExecute on the old one and StartExecute on the new
/// one; on a tie the earlier added one stays ahead. While the puppet lives, CurrentBehaviour's
/// ExecuteStrategy runs every frame. A change of behaviour shows on the puppet's ThinkCloud.
/// </summary>
[RequireComponent(typeof(Puppet))]
public class AIController : MonoBehaviour
{
    public Puppet Puppet;
    public AIState state;
    public float ReevaluateRate = 0.5f;

    public IAIBehaviour CurrentBehaviour { get; private set; }

    List<IAIBehaviour> Behaviours;
    NavMeshAgent Agent;
    ThinkCloud ThinkCloud;

    /// <summary>
    /// The behaviour list and the state are per minion, so they are made here rather than copied
    /// from the prefab.
    /// </summary>
    void Awake()
    {
        Puppet = GetComponent<Puppet>();
        Agent = GetComponent<NavMeshAgent>();
        ThinkCloud = GetComponentInChildren<ThinkCloud>();

        Behaviours = new List<IAIBehaviour>();
        state = new AIState();
        state.TargetPosition = transform.position;
    }

    void Start()
    {
        InvokeRepeating("ReevaluateBehaviour", 0f, ReevaluateRate);
    }

    void Update()
    {
        if (!Puppet.Health.Alive)
        {
            return;
        }

        if (CurrentBehaviour)
        {
            CurrentBehaviour.ExecuteStrategy(this);
        }
    }

    /// <summary>
    /// Null and behaviours already held are ignored. The new behaviour runs only after the next
    /// ReevaluateBehaviour.
    /// </summary>
    public void AddBehaviour(IAIBehaviour behaviour)
    {
        if (behaviour && !Behaviours.Contains(behaviour))
        {
            Behaviours.Add(behaviour);
        }
    }

    /// <summary>
    /// Removing the current behaviour ends it and leaves the minion idle until the next
    /// ReevaluateBehaviour.
    /// </summary>
    public void RemoveBehaviour(IAIBehaviour behaviour)
    {
        Behaviours.Remove(behaviour);

        if (behaviour && behaviour == CurrentBehaviour)
        {
            SetCurrentBehaviour(null);
        }
    }

    public void ReevaluateBehaviour()
    {
        foreach (IAIBehaviour behaviour in Behaviours.ToArray())
        {
            if (behaviour.ShouldRemove(this))
            {
                RemoveBehaviour(behaviour);
            }
        }

        IAIBehaviour best = null;
        int bestPriority = 0;
        foreach (IAIBehaviour behaviour in Behaviours)
        {
            int priority = behaviour.GetPriority(this);
            if (priority > bestPriority)
            {
                best = behaviour;
                bestPriority = priority;
            }
        }

        SetCurrentBehaviour(best);
    }

    void SetCurrentBehaviour(IAIBehaviour behaviour)
    {
        if (behaviour == CurrentBehaviour)
        {
            return;
        }

        if (CurrentBehaviour)
        {
            CurrentBehaviour.EndExecute(this);
        }

        CurrentBehaviour = behaviour;

        if (CurrentBehaviour)
        {
            CurrentBehaviour.StartExecute(this);
        }

        if (ThinkCloud)
        {
            ThinkCloud.Visualize(CurrentBehaviour, this);
        }
    }

    /// <summary>
    /// Sends the puppet's NavMeshAgent toward the position. A puppet without an agent stays put.
    /// </summary>
    public void StartMoveTowards(Vector3 position)
    {
        if (Agent)
        {
            Agent.SetDestination(position);
        }
    }
}
