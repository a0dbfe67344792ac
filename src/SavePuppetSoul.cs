/*
 * Saves the puppet on this object, tagged with Handle, every time an item is added to it or
 * removed from it.
 */
using UnityEngine;

public class SavePuppetSoul : MonoBehaviour
{
	public string Handle;
	Puppet Puppet;

	public void Start()
	{
		Puppet = GetComponent<Puppet>();
		Puppet.OnItemAdded += ItemsChanged;
		Puppet.OnItemRemoved += ItemsChanged;
	}

	void ItemsChanged( IItem NewItem, Puppet puppet )
	{
		Save();
	}

	void Save()
	{
		GamePersistentStateManager.Instance.SaveSoul( new GamePersistentStateManager.SavedSoulData( Puppet, Handle ) );
	}
}
