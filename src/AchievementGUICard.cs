/*
 * Copies an achievement's display name and description into two UI text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementGUICard : MonoBehaviour
{
	public Text Title;
	public Text Description;

	public void SetAchievement( Achievement achievement )
	{
		Title.text = achievement.DisplayName;
		Description.text = achievement.DisplayDescription;
	}
}
