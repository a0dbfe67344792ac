/*
 * Holds the game's achievement assets in a persistent singleton, and answers name lookups and
 * completed-achievement counts over that array.
 */
using UnityEngine;

public class AchievementContainer : MonoBehaviour
{

	public Achievement[] AllAchievements;

	public StatInteger[] AllStatIntegers;
	public static AchievementContainer Instance;

	public void Awake()
	{
		Instance = this;
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// Matches on the Unity object name, not on DisplayName, and returns the first match or null.
	/// </summary>
	public Achievement GetAchivement( string name )
	{
		foreach( var a in AllAchievements )
		{
			if( a.name == name )
			{
				return a;
			}
		}
		return null;
	}

	public int CompletedAchievements()
	{
		int count = 0;
		foreach( var a in AllAchievements )
		{
			if( a.Achieved )
			{
				count++;
			}
		}
		return count;
	}
}
