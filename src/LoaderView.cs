using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading indicator with a text; callers remove it when the load ends.
/// </summary>
public class LoaderView : View, IText<LoaderView>
{
    public Text textComponent;

    public LoaderView() : base()
    {
        this.prefabPath = "Simple/Loader";
    }

    public LoaderView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }
}
