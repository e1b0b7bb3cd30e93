using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Slider with a range. Set the range before the value, because the value is clamped to it.
/// </summary>
public class SliderView : View, IValue<SliderView, float>, IChange<SliderView, float>
{
    public Slider sliderComponent;

    public SliderView() : base()
    {
        this.prefabPath = "Simple/Slider";
    }

    public SliderView SetMin(float value)
    {
        this.sliderComponent.minValue = value;
        return this;
    }

    public SliderView SetMax(float value)
    {
        this.sliderComponent.maxValue = value;
        return this;
    }

    public SliderView SetValue(float value)
    {
        this.sliderComponent.value = value;
        return this;
    }

    public float GetValue()
    {
        return this.sliderComponent.value;
    }

    public SliderView OnChange(UnityAction<float> value)
    {
        this.sliderComponent.onValueChanged.AddListener(value);
        return this;
    }
}
