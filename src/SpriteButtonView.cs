using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Button with a small picture and a text. Callers also tint the picture through
/// spriteComponent.color (category colours).
/// </summary>
public class SpriteButtonView : View, IButton<SpriteButtonView>, IText<SpriteButtonView>
{
    public Button buttonComponent;
    public UnityEngine.UI.Image spriteComponent;
    public Text textComponent;

    public SpriteButtonView() : base()
    {
        this.prefabPath = "Simple/SpriteButton";
    }

    public SpriteButtonView SetSprite(Sprite value)
    {
        this.spriteComponent.sprite = value;
        return this;
    }

    public SpriteButtonView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public SpriteButtonView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }
}
