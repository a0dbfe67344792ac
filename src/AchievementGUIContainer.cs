/*
 * Shows one page of achievements as card prefabs parented under this object. Enabling it computes
 * the last page index and builds the current page, and the page buttons move Page within
 * 0..MaxPages and rebuild. Each rebuild destroys the previous cards, then instantiates one card
 * per achievement on the page, choosing the prefab by the achievement's Achieved flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementGUIContainer : MonoBehaviour
{
	AchievementGUICard[] achievements;
	public AchievementGUICard AchievedPrefab;
	public AchievementGUICard NotAchievedPrefab;
	/// <summary>
	/// Counts of cards of each kind on the current page; every clear resets them to zero.
	/// </summary>
	public int Achieved;
	public int NotAchieved;

	RectTransform rectTransform;
	GridLayoutGroup grid;
	CanvasScaler scaler;

	public int PerPage;
	public int Page;
	public int MaxPages;
	// Use this for initialization
	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		grid = GetComponent<GridLayoutGroup>();
		scaler = FindObjectOfType<CanvasScaler>();
	}

	void OnEnable()
	{
		// The number of pages less one: 20 achievements with 10 per page gives 1, so pages run 0..1.
		MaxPages = Mathf.CeilToInt( (float)AchievementContainer.Instance.AllAchievements.Length / PerPage ) - 1;
		RebuildAchievements();
	}

	public void GoForwardPage()
	{
		if( Page == MaxPages )
		{
			return;
		}
		Page++;
		RebuildAchievements();
	}

	public void GoBackwardsPage()
	{
		if( Page == 0 )
		{
			return;
		}
		Page--;
		RebuildAchievements();
	}

	public void RebuildAchievements()
	{
		ClearAchievements();
		var FullList = AchievementContainer.Instance.AllAchievements;
		int achievementcount = PerPage;
		achievements = new AchievementGUICard[achievementcount];
		// Page 2 with PerPage 10 starts at index 20, and the loop stops at the list end, so a
		// short last page leaves trailing null slots.
		int StartIndex = Page * achievementcount;
		for( int i = 0; i < achievements.Length && ( i + StartIndex ) < FullList.Length; i++ )
		{
			achievements[i] = AddAchievement( FullList[i + StartIndex] );
		}
	}

	public AchievementGUICard AddAchievement( Achievement achievement )
	{
		AchievementGUICard card;
		if( achievement.Achieved )
		{
			card = Instantiate( AchievedPrefab, transform );
			Achieved++;
		}
		else
		{
			card = Instantiate( NotAchievedPrefab, transform );
			NotAchieved++;
		}
		card.SetAchievement( achievement );
		card.transform.localScale = Vector3.one;
		return card;
	}

	public void ClearAchievements()
	{
		Achieved = 0;
		NotAchieved = 0;
		if( achievements != null )
		{
			foreach( var card in achievements )
			{
				// Skips the null slots a short page leaves behind.
				if( card )
				{
					Destroy( card.gameObject );
				}
			}
			achievements = null;
		}
	}
}
