using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text label with an icon in front, used for headers. The alignment setting applies only to the
/// text.
/// </summary>
public class IconTextView : View, IText<IconTextView>, IIcon<IconTextView>, IAlign<IconTextView>
{
    public Text iconComponent;
    public Text textComponent;

    public IconTextView() : base()
    {
        this.prefabPath = "Simple/IconText";
    }

    public IconTextView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public IconTextView SetIcon(string value)
    {
        this.iconComponent.text = value;
        return this;
    }

    public string GetIcon()
    {
        return this.iconComponent.text;
    }

    public IconTextView SetAlign(TextAnchor value)
    {
        this.textComponent.alignment = value;
        return this;
    }

    public TextAnchor GetAlign()
    {
        return this.textComponent.alignment;
    }
}
