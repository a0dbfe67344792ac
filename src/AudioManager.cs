/*
 * Spawns a SoundObject from soundBase for each requested effect, either at a world position or
 * parented to a transform so it follows that transform. The last AudioManager to wake becomes
 * Instance. SoundEffect holds each effect's clip, mixer group and randomization settings.
 */
using System;

using UnityEngine;
using UnityEngine.Audio;


public class AudioManager : MonoBehaviour
{

	private static AudioManager instance = null;

	public SoundObject soundBase;

	public static AudioManager Instance { get { return instance; } }

	void Awake()
	{
		instance = this;
	}



	public void Play( SoundEffect effect,Vector3 pos )
	{
		// An effect with no clip assigned spawns nothing here.
		if( effect.source != null )
		{
			SoundObject sound = Instantiate( soundBase, pos, Quaternion.identity );

			sound.Play( effect );

		}


	}

	public void PlayAttach( SoundEffect effect,Transform parent )
	{
		SoundObject sound = Instantiate( soundBase, parent );

		sound.Play( effect );
	}


	[Serializable]
	public class SoundEffect
	{
		public AudioClip source;
		public AudioMixerGroup group;

		public float pitch;
		public float volume;
		public float delay;

		public float pitchVariance;
		public float volumeVariance;

		public int priority;
	}
}
