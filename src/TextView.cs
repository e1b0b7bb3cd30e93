using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain text label. Added without text it serves as an empty line between other views.
/// </summary>
public class TextView : View, IText<TextView>, IAlign<TextView>
{
    public Text textComponent;

    public TextView() : base()
    {
        this.prefabPath = "Simple/Text";
    }

    public TextView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public TextView SetAlign(TextAnchor value)
    {
        this.textComponent.alignment = value;
        return this;
    }

    public TextAnchor GetAlign()
    {
        return this.textComponent.alignment;
    }
}
