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
        Placeholder().text = value;
        return this;
    }

    /// <summary>
    /// The placeholder as a Text; a missing or non-text placeholder is replaced by a Text child
    /// of the field.
    /// </summary>
    private Text Placeholder()
    {
        Text placeholder = this.inputComponent.placeholder as Text;
        if (placeholder == null)
        {
            if (this.inputComponent.placeholder != null)
            {
                Destroy(this.inputComponent.placeholder.gameObject);
            }
            GameObject holder = new GameObject("placeholder");
            holder.transform.SetParent(this.inputComponent.transform, false);
            placeholder = holder.AddComponent<Text>();
            this.inputComponent.placeholder = placeholder;
        }
        return placeholder;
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
