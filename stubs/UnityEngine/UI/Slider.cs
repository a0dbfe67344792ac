// Stand-in for Unity's UnityEngine.UI.Slider (not the real engine): draws nothing; keeps its range and a value clamped to it, raising onValueChanged when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float min = 0f;
        private float max = 1f;
        private float current = 0f;

        public RectTransform fillRect { get; set; }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Changing the range re-clamps the value, as in Unity.</summary>
        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped == current)
            {
                return;
            }
            current = clamped;
            onValueChanged.Invoke(current);
        }
    }
}
