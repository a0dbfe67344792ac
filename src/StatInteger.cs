using UnityEngine;

/// <summary>
/// An integer statistic asset listed by the AchievementContainer.
/// </summary>
public class StatInteger : ScriptableObject
{
}
