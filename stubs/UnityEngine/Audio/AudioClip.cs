// Stand-in for Unity's UnityEngine.AudioClip (not the real engine): a sound asset with no samples, only a name and a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Seconds the clip lasts at pitch 1.</summary>
        public float length { get; private set; }

        /// <summary>Host-side (not Unity's overload): a clip of the given name lasting the given seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }
}
