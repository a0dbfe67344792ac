using UnityEngine;


/// <summary>
/// Triggers the given soundeffect when this compoenent enables itself.
/// </summary>
public class SoundOnEnable : MonoBehaviour
{
	public AudioManager.SoundEffect sound;

	void OnEnable()
	{
		// Plays once at the current position every time the component is re-enabled.
		AudioManager.Instance.Play( sound, transform.position );
	}
}
