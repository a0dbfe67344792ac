/*
 * Singleton that instantiates a MinionUserInterface under its own transform and binds it to the
 * given puppet.
 */
using UnityEngine;

public class MinionOverlaymanager : MonoBehaviour
{
	public static MinionOverlaymanager Instance;
	public MinionUserInterface InterfacePrefab;

	void Awake()
	{
		Instance = this;
	}

	public MinionUserInterface SpawnInterfaceFor( Puppet Puppet )
	{
		MinionUserInterface UI = Instantiate( InterfacePrefab, transform );
		UI.SetPuppet( Puppet );
		return UI;
	}
}
