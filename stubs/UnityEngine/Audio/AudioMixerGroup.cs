// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup (not the real engine): a named mixer output, only passed around.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
