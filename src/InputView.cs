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
        ((Text)this.inputComponent.placeholder).text = value;
        return this;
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
