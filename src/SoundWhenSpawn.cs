/*
 * On Start, plays Sound either attached to this transform or once at its current position.
 */
using UnityEngine;

public class SoundWhenSpawn : MonoBehaviour
{
	public AudioManager.SoundEffect Sound;
	public bool AttachToMe;
	// Use this for initialization
	void Start()
	{
		if( AttachToMe )
		{
			AudioManager.Instance.PlayAttach( Sound, transform );
		}
		else
		{
			AudioManager.Instance.Play( Sound, transform.position );
		}
	}
}
