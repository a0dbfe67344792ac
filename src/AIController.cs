using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs a minion's behaviours: every ReevaluateRate seconds, and whenever an order asks for it, the
/// one with the highest priority above 0 becomes CurrentBehaviour; on a tie the earlier added one.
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
    /// The new behaviour runs only after the next ReevaluateBehaviour.
    /// </summary>
    public void AddBehaviour(IAIBehaviour behaviour)
    {
        if (behaviour && !Behaviours.Contains(behaviour))
        {
            Behaviours.Add(behaviour);
        }
    }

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

    public void StartMoveTowards(Vector3 position)
    {
        if (Agent)
        {
            Agent.SetDestination(position);
        }
    }
}
