// Stand-in for Unity's UnityEngine.AudioSource (not the real engine): plays no sound, keeps its settings and records what it was told to play.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // runtime state, not serialized: a copy made by Instantiate has played nothing
        [NonSerialized]
        private List<(AudioClip clip, float delay)> played;

        public AudioClip clip { get; set; }

        public float pitch { get; set; } = 1f;

        public float volume { get; set; } = 1f;

        public int priority { get; set; } = 128;

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>
        /// Stand-in record, not Unity API: every clip started on this source, in order, with the delay it was started
        /// after (0 for PlayOneShot).
        /// </summary>
        public IList<(AudioClip clip, float delay)> Played
        {
            get
            {
                if (played == null)
                {
                    played = new List<(AudioClip clip, float delay)>();
                }
                return played;
            }
        }

        /// <summary>Plays clip after delay seconds; like Unity, nothing plays when there is no clip.</summary>
        public void PlayDelayed(float delay)
        {
            if (clip != null)
            {
                Played.Add((clip, delay));
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Played.Add((clip, 0f));
            }
        }
    }
}
