using UnityEngine;

/// <summary>
/// Plays a single effect and then removes itself.
/// </summary>
public class SoundObject : MonoBehaviour
{
	AudioSource source;

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	void Destroy()
	{
		Destroy( gameObject );
	}

	internal void Play( AudioManager.SoundEffect e )
	{
		source.priority = e.priority;
		// A variance of 0.1 scales pitch by a random factor between 0.9 and 1.1 before e.pitch is
		// applied.
		source.pitch = UnityEngine.Random.Range( 1 - e.pitchVariance, 1 + e.pitchVariance ) * e.pitch;
		source.volume = UnityEngine.Random.Range( 1 - e.volumeVariance, 1 + e.volumeVariance ) * e.volume;
		source.clip = e.source;
		source.outputAudioMixerGroup = e.group;
		source.PlayDelayed( e.delay );
		gameObject.name = "Sound: " + e.source.name;
		// Invoke finds the method by name, so renaming Destroy breaks the cleanup.
		Invoke( "Destroy", e.source.length / source.pitch + e.delay );
	}
}
