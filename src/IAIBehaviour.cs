/*
 * Abstract ScriptableObject base for AI behaviours. Each subclass supplies the strategy it runs
 * against an AIController, a priority, a removal test, a debug text and an icon, and it may hook
 * the start and end of execution.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public abstract class IAIBehaviour : ScriptableObject
{
    private static readonly string _InspectorDescription = "Description";
    private static readonly string _InspectorDecision = "Decision";
    private static readonly string _InspectorTargeting = "Targeting";
    private static readonly string _InspectorReasoning = "Reasoning";
    private static readonly string _InspectorSkill = "Skill";

    public abstract void ExecuteStrategy(AIController controller);
    /// <summary>
    /// The start and end hooks do nothing unless overridden.
    /// </summary>
    public virtual void StartExecute(AIController controller) { }
    public virtual void EndExecute(AIController controller) { }
    public abstract int GetPriority(AIController controller);
    public abstract string GetDebugDescription(AIController controller);
    public abstract bool ShouldRemove(AIController controller);
    public abstract Sprite GetSprite(AIController controller);
}
