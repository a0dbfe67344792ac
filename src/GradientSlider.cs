using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A slider that colors itself using a gradient.
/// 
/// That's it, really.
/// 
/// </summary>
public class GradientSlider : MonoBehaviour
{
    public Gradient Gradient;
    Slider Slider;
    Image FillImage;

    /// <summary>
    /// Needs a Slider on this object whose fill rect holds an Image.
    /// </summary>
    private void Start()
    {
        Slider = GetComponent<Slider>();

        Slider.onValueChanged.AddListener(ValueChanged);

        FillImage = Slider.fillRect.GetComponent<Image>();

        // Colours the fill once at start, since no change event has fired yet.
        ValueChanged(Slider.value);
    }

    void ValueChanged(float value)
    {
        // The value's place in the range samples the gradient: with min 0 and max 100, a value of 50
        // samples at 0.5.
        FillImage.color = Gradient.Evaluate((value - Slider.minValue) / (Slider.maxValue - Slider.minValue));
    }
}
