// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (not the real engine):
// colour and alpha keys, evaluated linearly between keys and clamped outside them.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        /// <summary>A new gradient goes from white to white, as in Unity.</summary>
        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        /// <summary>The colour at time t (0..1): RGB from the colour keys, alpha from the alpha keys.</summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                int i = Segment(m_ColorKeys.Length, k => m_ColorKeys[k].time, time, out float f);
                c = Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[Math.Min(i + 1, m_ColorKeys.Length - 1)].color, f);
            }
            float a = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                int i = Segment(m_AlphaKeys.Length, k => m_AlphaKeys[k].time, time, out float f);
                float a0 = m_AlphaKeys[i].alpha;
                float a1 = m_AlphaKeys[Math.Min(i + 1, m_AlphaKeys.Length - 1)].alpha;
                a = a0 + (a1 - a0) * f;
            }
            return new Color(c.r, c.g, c.b, a);
        }

        // index of the key at or before t and how far t is toward the next key (0 when clamped)
        private static int Segment(int count, Func<int, float> timeOf, float t, out float fraction)
        {
            fraction = 0f;
            if (t <= timeOf(0))
            {
                return 0;
            }
            for (int i = 0; i < count - 1; i++)
            {
                float t0 = timeOf(i);
                float t1 = timeOf(i + 1);
                if (t <= t1)
                {
                    fraction = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
                    return i;
                }
            }
            return count - 1;
        }
    }
}
