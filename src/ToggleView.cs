using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Toggle with a text label.
/// </summary>
public class ToggleView : View, IText<ToggleView>, IToggle<ToggleView>, IValue<ToggleView, bool>, IChange<ToggleView, bool>
{
    public Toggle toggleComponent;
    public Text textComponent;

    public ToggleView() : base()
    {
        this.prefabPath = "Simple/Toggle";
    }

    public ToggleView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    /// <summary>
    /// A change of state fires the change listeners already added.
    /// </summary>
    public ToggleView SetValue(bool value)
    {
        this.toggleComponent.isOn = value;
        return this;
    }

    public bool GetValue()
    {
        return this.toggleComponent.isOn;
    }

    /// <summary>
    /// Adds a listener without removing earlier ones.
    /// </summary>
    public ToggleView OnChange(UnityAction<bool> value)
    {
        this.toggleComponent.onValueChanged.AddListener(value);
        return this;
    }
}
