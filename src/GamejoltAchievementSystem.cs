/*
 * Syncs the local achievement list with Game Jolt trophies. LoadAchievements requests each trophy
 * by its ID. When a response arrives, it overwrites that achievement's unlocked state, title and
 * description and marks it Updated. UnlockAchievement sends an unlock request and only logs the
 * outcome, leaving the local Achieved flag unchanged. Only the first instance survives, because
 * later copies destroy their own object in Start.
 */
using UnityEngine;
using GameJolt;
using GameJolt.API.Objects;
using GameJolt.API;

public class GamejoltAchievementSystem : MonoBehaviour
{
	public static GamejoltAchievementSystem Instance;
	void Start()
	{
		if( Instance != null )
		{
			Destroy( this.gameObject );
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad( this.gameObject );
		}
	}

	public void LoadAchievements()
	{
		Achievement[] list = AchievementContainer.Instance.AllAchievements;
		for( int i = 0; i < list.Length; i++ )
		{
			Achievement achievement = list[i];
			Trophies.Get( achievement.GamejoltThrophyID, ( Trophy trophy ) =>
			{
				if( trophy != null )
				{
					Debug.Log( string.Format( "> {0} - {1} - {2} - {3}Unlocked", trophy.Title, trophy.ID, trophy.Difficulty, ( trophy.Unlocked ) ? string.Empty : "Not " ) );
					achievement.Achieved = trophy.Unlocked;
					achievement.DisplayName = trophy.Title;
					achievement.DisplayDescription = trophy.Description;
					achievement.Updated = true;
				}
			} );
		}
	}

	public void UnlockAchievement( Achievement achievement )
	{
		// The request is skipped only when the server state has been loaded and already shows the
		// trophy as unlocked.
		if( achievement.Updated && achievement.Achieved )
		{
			return;
		}
		GameJolt.API.Trophies.Unlock( achievement.GamejoltThrophyID, ( success ) =>
		{
			if( success )
			{
				Debug.Log( "Gamejolt unlocked " + achievement.DisplayName + " (" + achievement.GamejoltThrophyID + ") Done!" );
			}
			else
			{
				Debug.Log( "Gamejolt unlocked " + achievement.DisplayName + " (" + achievement.GamejoltThrophyID + ") Fail!" );
			}
		} );
	}
}
