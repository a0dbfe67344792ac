/*
 * Soul asset whose concrete soul is a clone of BaseSoul, overlaid with a saved name and item list
 * looked up by SaveHandle.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Linq;

[CreateAssetMenu( menuName  = "Skeletal Dance Party/Souls/Saved Soul" )]
public class SavedSoul : ISoul
{
	Soul CustomSoul;
	public Soul BaseSoul;
	public string SaveHandle;

	public void OnDestroy()
	{
		if( CustomSoul )
		{
			Object.Destroy( CustomSoul );
		}
	}

	void CreateSoul()
	{
		CustomSoul = BaseSoul.Clone();
		CustomSoul.name = name + " (Custom)";
	}

	void CustomizeSoul()
	{
		if( GamePersistentStateManager.Instance.SavedGame.SavedSouls.ContainsKey( SaveHandle ) )
		{
			var data = GamePersistentStateManager.Instance.SavedGame.SavedSouls[SaveHandle];
			CustomSoul.Name = data.Name;
			CustomSoul.RandomName = false;
			CustomSoul.Items = data.Items.ToArray();
		}
	}

	/// <summary>
	/// The clone is made once and reused, but the customization is reapplied on each call, so the
	/// latest save appears at the next spawn.
	/// </summary>
	public override Soul ConcretizeSoul( int level = int.MaxValue, bool AllowLevelsBelow = false )
	{
		if( !CustomSoul )
		{
			CreateSoul();
		}
		
		//Update customization each spawn
		CustomizeSoul();
		return CustomSoul;
	}
}
