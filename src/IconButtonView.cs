using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Button with an icon and a text, with optional long press. The icon and text are siblings of
/// the button and form its label.
/// </summary>
public class IconButtonView : View, IButton<IconButtonView>, IText<IconButtonView>, IIcon<IconButtonView>,
        IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Button buttonComponent;
    public Text iconComponent;
    public Text textComponent;
    UnityEvent onLongPress = new UnityEvent();

    /// <summary>
    /// A value of 0 or below means idle. The countdown runs only while it is positive and fires
    /// once, as it crosses zero.
    /// </summary>
    private double timer = -1.0f;

    public IconButtonView() : base()
    {
        this.prefabPath = "Simple/IconButton";
    }

    public IconButtonView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }

    public IconButtonView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public string GetText()
    {
        return this.textComponent.text;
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

    public void FixedUpdate()
    {
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0.0f)
            {
                // A normal click still fires on release after a long press, as in ButtonView.
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timer = GetConfig().longPressDelay;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        timer = -1.0f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Dragging off the button cancels the long press.
        timer = -1.0f;
    }

    public IconButtonView OnLongPress(UnityAction value)
    {
        onLongPress.AddListener(value);
        return this;
    }
}
