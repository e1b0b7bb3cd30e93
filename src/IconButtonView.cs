using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Button with an icon and a text, with ButtonView's optional long press. The icon and text are
/// siblings of the button and form its label.
/// </summary>
public class IconButtonView : ButtonView, IButton<IconButtonView>, IText<IconButtonView>, IIcon<IconButtonView>
{
    public Text iconComponent;

    public IconButtonView() : base()
    {
        this.prefabPath = "Simple/IconButton";
    }

    public new IconButtonView OnClick(UnityAction value)
    {
        base.OnClick(value);
        return this;
    }

    public new IconButtonView SetText(string value)
    {
        base.SetText(value);
        return this;
    }

    public IconButtonView SetIcon(string value)
    {
        this.iconComponent.text = value;
        return this;
    }

    public string GetIcon()
    {
        return this.iconComponent.text;
    }

    public new IconButtonView OnLongPress(UnityAction value)
    {
        base.OnLongPress(value);
        return this;
    }
}
