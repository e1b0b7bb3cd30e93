using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Row with a main button (icon and text) and a second button on the right that shows only an
/// icon.
/// </summary>
public class IconButtonButtonView : View, IButton<IconButtonButtonView>, IText<IconButtonButtonView>, IIcon<IconButtonButtonView>
{
    public Button buttonComponent;
    public Text iconComponent;
    public Text textComponent;
    public Button rightButtonComponent;

    /// <summary>
    /// Sits on the right button's own object, so it is that button's label.
    /// </summary>
    private Text rightIconComponent;

    public IconButtonButtonView() : base()
    {
        this.prefabPath = "Advanced/IconButtonButton";
    }

    private Text RightIcon()
    {
        if (rightIconComponent == null)
        {
            rightIconComponent = rightButtonComponent.GetComponent<Text>();
            if (rightIconComponent == null)
            {
                rightIconComponent = rightButtonComponent.gameObject.AddComponent<Text>();
            }
        }
        return rightIconComponent;
    }

    public IconButtonButtonView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }

    public IconButtonButtonView OnRightButtonClick(UnityAction value)
    {
        this.rightButtonComponent.onClick.AddListener(value);
        return this;
    }

    public IconButtonButtonView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public IconButtonButtonView SetIcon(string value)
    {
        this.iconComponent.text = value;
        return this;
    }

    public string GetIcon()
    {
        return this.iconComponent.text;
    }

    public IconButtonButtonView SetRightIcon(string value)
    {
        RightIcon().text = value;
        return this;
    }
}
