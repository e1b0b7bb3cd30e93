using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Multi-line input field with a description label; the description is also the field's
/// placeholder. It has its own setters instead of inheriting InputView, so they return
/// TextareaView.
/// </summary>
public class TextareaView : View, IValue<TextareaView, string>, IDescription<TextareaView>
{
    public InputField inputComponent;
    public Text descriptionComponent;

    public TextareaView() : base()
    {
        this.prefabPath = "Simple/Textarea";
    }

    public TextareaView SetDescription(string value)
    {
        this.descriptionComponent.text = value;
        ((Text)this.inputComponent.placeholder).text = value;
        return this;
    }

    public string GetDescription()
    {
        return this.descriptionComponent.text;
    }

    public TextareaView SetValue(string value)
    {
        this.inputComponent.text = value;
        return this;
    }

    public string GetValue()
    {
        return this.inputComponent.text;
    }
}
