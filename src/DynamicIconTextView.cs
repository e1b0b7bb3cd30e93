/*
 * Shows a text label beside a second text used as an icon. Each setter writes straight to its Text
 * component and returns the view for chaining, and each getter reads that component back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DynamicIconTextView : View, IText<DynamicIconTextView>, IIcon<DynamicIconTextView>, IAlign<DynamicIconTextView>
{
    public Text textComponent;
    public Text iconComponent;

    public DynamicIconTextView() : base()
    {
        this.prefabPath = "Simple/DynamicIconText";
    }

    public DynamicIconTextView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public DynamicIconTextView SetAlign(TextAnchor value)
    {
        this.textComponent.alignment = value;
        return this;
    }

    public TextAnchor GetAlign()
    {
        return this.textComponent.alignment;
    }

    public DynamicIconTextView SetIcon(string value)
    {
        this.iconComponent.text = value;
        return this;
    }

    public string GetIcon()
    {
        return this.iconComponent.text;
    }
}
