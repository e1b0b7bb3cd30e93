/*
 * Presents a large icon button that raises ordinary clicks through its Button and a separate
 * long-press event driven by a countdown. A pointer press arms the timer with the configured
 * delay, and FixedUpdate counts it down and fires the long-press listeners when it crosses zero.
 * Releasing or leaving the button disarms the timer first, so a long press needs the pointer held
 * over the button for the whole delay.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ActionButtonLargeView : View, IIcon<ActionButtonLargeView>, IButton<ActionButtonLargeView>,
        IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Button button;
    public Text icon;
    UnityEvent onLongPress = new UnityEvent();

    /// <summary>
    /// A negative value means disarmed. FixedUpdate only counts down while the value is above zero.
    /// </summary>
    private double timer = -1.0f;

    public ActionButtonLargeView() : base()
    {
        this.prefabPath = "Simple/ActionButtonLarge";
    }

    public String GetIcon()
    {
        return this.icon.text;
    }

    public ActionButtonLargeView OnClick(UnityAction value)
    {
        this.button.onClick.AddListener(value);
        return this;
    }

    public ActionButtonLargeView SetIcon(string value)
    {
        this.icon.text = value;
        return this;
    }

    public void FixedUpdate()
    {
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            // The event fires once per press, because after crossing zero the timer is no longer
            // positive and stays idle until the next press re-arms it.
            if (timer <= 0.0f)
            {
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // If the configured delay is zero or less, the timer is never positive, so no long press
        // fires.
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

    public ActionButtonLargeView OnLongPress(UnityAction value)
    {
        onLongPress.AddListener(value);
        return this;
    }
}
