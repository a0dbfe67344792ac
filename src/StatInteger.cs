using UnityEngine;

/// <summary>
/// An integer statistic asset listed by the AchievementContainer.
/// </summary>
[CreateAssetMenu(menuName = "Skeletal Dance Party/Achievements/Stat Integer")]
public class StatInteger : ScriptableObject
{
}
