/*
 * Wraps a Unity Button and its label in a chainable view with text, alignment, interactable state,
 * clicks and long presses. The long press works as in the large action button: a press arms a
 * countdown from the configured delay, FixedUpdate runs it down and fires the listeners, and
 * release or exit cancels it. The interactable flag is stored so that Start can reapply it to the
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonView : View, IButton<ButtonView>, IText<ButtonView>, IInteractable<ButtonView>,
        IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IAlign<ButtonView>
{
    public Button buttonComponent;
    public Text textComponent;
    /// <summary>
    /// Holds the last requested state so Start can apply it to the Button once the view starts. The
    /// value defaults to true.
    /// </summary>
    bool interactable = true;
    UnityEvent onLongPress = new UnityEvent();

    private double timer = -1.0f;

    public ButtonView() : base()
    {
        this.prefabPath = "Simple/Button";
    }

    private void Start()
    {
        this.SetInteractable(interactable);
    }

    public ButtonView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }

    public ButtonView SetText(string value)
    {
        this.textComponent.text = value;
        return this;
    }

    public ButtonView SetAlign(TextAnchor value)
    {
        this.textComponent.alignment = value;
        return this;
    }

    public TextAnchor GetAlign()
    {
        return this.textComponent.alignment;
    }

    public string GetText()
    {
        return this.textComponent.text;
    }

    public ButtonView SetInteractable(bool value)
    {
        this.interactable = value;
        this.buttonComponent.interactable = value;
        return this;
    }

    public bool GetInteractable()
    {
        // Reads the component rather than the stored field, so it reports what the Button actually
        // shows.
        return this.buttonComponent.interactable;
    }

    public void FixedUpdate()
    {
        // The timer counts down only while it is positive. The value -1 set on release or exit
        // keeps it idle.
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0.0f)
            {
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A non-positive delay leaves the timer idle, so no long press is raised.
        timer = GetConfig().longPressDelay;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        timer = -1.0f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        timer = -1.0f;
    }

    public ButtonView OnLongPress(UnityAction value)
    {
        onLongPress.AddListener(value);
        return this;
    }
}
