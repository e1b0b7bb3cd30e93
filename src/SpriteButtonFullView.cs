using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Button that is only a picture filling the cell (image grid, colour swatches).
/// </summary>
public class SpriteButtonFullView : View, IButton<SpriteButtonFullView>
{
    public Button buttonComponent;
    public UnityEngine.UI.Image spriteComponent;

    public SpriteButtonFullView() : base()
    {
        this.prefabPath = "Simple/SpriteButtonFull";
    }

    public SpriteButtonFullView SetSprite(Sprite value)
    {
        this.spriteComponent.sprite = value;
        return this;
    }

    public SpriteButtonFullView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }
}
