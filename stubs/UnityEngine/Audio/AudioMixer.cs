// Stand-in for Unity's UnityEngine.Audio.AudioMixer (not the real engine): mixes nothing, keeps the exposed float values it is given.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> values;

        public bool SetFloat(string name, float value)
        {
            if (values == null)
            {
                values = new Dictionary<string, float>();
            }
            values[name] = value;
            return true;
        }

        /// <summary>False when the value has never been set.</summary>
        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return values != null && values.TryGetValue(name, out value);
        }
    }
}
