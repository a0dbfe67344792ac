/*
 * One-shot audio player: Play configures its AudioSource from a SoundEffect, starts it after the
 * delay and schedules its own destruction.
 */
using UnityEngine;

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

	internal void Play( AudioManager.SoundEffect effect )
	{
		source.priority = effect.priority;
		// A variance of 0.1 scales pitch by a random factor between 0.9 and 1.1 before effect.pitch is
		// applied.
		source.pitch = UnityEngine.Random.Range( 1 - effect.pitchVariance, 1 + effect.pitchVariance ) * effect.pitch;
		source.volume = UnityEngine.Random.Range( 1 - effect.volumeVariance, 1 + effect.volumeVariance ) * effect.volume;
		source.clip = effect.source;
		source.outputAudioMixerGroup = effect.group;
		source.PlayDelayed( effect.delay );
		gameObject.name = "Sound: " + effect.source.name;
		// The lifetime is the clip length divided by pitch, plus the delay: a 2 s clip at pitch 2
		// with a 0.5 s delay lasts 1.5 s.
		Invoke( "Destroy", effect.source.length / source.pitch + effect.delay );
	}
}
