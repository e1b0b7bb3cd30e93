/*
 * Wraps one Text component in a chainable view whose getters and setters for text and alignment
 * read and write that component directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DynamicTextView : View, IText<DynamicTextView>, IAlign<DynamicTextView>
{
    public Text textComponent;

    public DynamicTextView() : base()
    {
        this.prefabPath = "Simple/DynamicText";
    }

    public DynamicTextView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public DynamicTextView SetAlign(TextAnchor value)
    {
        this.textComponent.alignment = value;
        return this;
    }

    public TextAnchor GetAlign()
    {
        return this.textComponent.alignment;
    }
}
