using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single-line input field with a description label; the description is also the field's
/// placeholder.
/// </summary>
public class InputView : View, IValue<InputView, string>, IDescription<InputView>, IInteractable<InputView>
{
    public InputField inputComponent;
    public Text descriptionComponent;
    public Button buttonComponent;

    public InputView() : base()
    {
        this.prefabPath = "Simple/Input";
    }

    public InputView SetDescription(string value)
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

    /// <summary>
    /// Setting the text fires the field's change event, as typing would.
    /// </summary>
    public InputView SetValue(string value)
    {
        this.inputComponent.text = value;
        return this;
    }

    public string GetValue()
    {
        return this.inputComponent.text;
    }

    public InputView SetContentType(InputField.ContentType value)
    {
        this.inputComponent.contentType = value;
        return this;
    }

    public InputView SetValidation(InputField.CharacterValidation value)
    {
        this.inputComponent.characterValidation = value;
        return this;
    }

    /// <summary>
    /// Switches the field and its button together.
    /// </summary>
    public InputView SetInteractable(bool value)
    {
        this.inputComponent.interactable = value;
        this.buttonComponent.interactable = value;
        return this;
    }

    public bool GetInteractable()
    {
        return this.inputComponent.interactable;
    }
}
