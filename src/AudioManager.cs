using System;

using UnityEngine;
using UnityEngine.Audio;


/// <summary>
/// Scene singleton that spawns one short-lived SoundObject for each effect played.
/// </summary>
public class AudioManager : MonoBehaviour
{

	private static AudioManager instance = null;

	public SoundObject soundBase;

	public static AudioManager Instance { get { return instance; } }

	void Awake()
	{
		instance = this;
	}



	public void Play( SoundEffect e,Vector3 pos )
	{
		// Effects with no clip are skipped here. PlayAttach has no such check.
		if( e.source != null )
		{
			SoundObject obj = Instantiate( soundBase, pos, Quaternion.identity );

			obj.Play( e );

		}


	}

	public void PlayAttach( SoundEffect e,Transform parent )
	{
		// Parented to the target, so the sound follows it as it moves.
		SoundObject obj = Instantiate( soundBase, parent );

		obj.Play( e );
	}


	/// <summary>
	/// Serializable so that designers can set up effects inline on components.
	/// </summary>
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
