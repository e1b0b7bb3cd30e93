/*
 * Wraps a Unity Dropdown so that callers work with integer keys instead of option indexes.
 * AddOption appends to two parallel lists in the same order as the dropdown's options, so an
 * option index also indexes its key and caption. Start forwards each index change to the OnChange
 * listeners as the matching key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnSelect : UnityEvent<int>
{
}

public class DropdownView : View, IDropdown<DropdownView>, IChange<DropdownView, int>, IValue<DropdownView, int>
{
    public Dropdown dropdownComponent;
    /// <summary>
    /// keys, values and the dropdown's option list always grow together in AddOption, so the same
    /// index refers to the same option in all three.
    /// </summary>
    List<int> keys = new List<int>();
    List<string> values = new List<string>();
    OnSelect onSelectMethod = new OnSelect();
    bool interactable = true;

    public DropdownView() : base()
    {
        this.prefabPath = "Simple/Dropdown";
    }

    public DropdownView AddOption(int key, string value)
    {
        keys.Add(key);
        values.Add(value);
        dropdownComponent.options.Add(new Dropdown.OptionData(value));
        return this;
    }

    public int GetValue()
    {
        // Maps the selected option index back to its key. For example, after AddOption(0, "None")
        // and AddOption(7, "Red"), selecting the second option returns 7.
        return keys[dropdownComponent.value];
    }

    public DropdownView SetValue(int key)
    {
        // The key must already have been added with AddOption, because the index comes from the
        // keys list. The caption is then set from the matching label.
        dropdownComponent.value = keys.IndexOf(key);
        dropdownComponent.captionText.text = values[dropdownComponent.value];
        return this;
    }

    public DropdownView OnChange(UnityAction<int> value)
    {
        onSelectMethod.AddListener(value);
        return this;
    }

    public DropdownView SetInteractable(bool value)
    {
        this.interactable = value;
        this.dropdownComponent.interactable = value;
        return this;
    }

    private void Start()
    {
        dropdownComponent.onValueChanged.AddListener(delegate (int i)
        {
            // Listeners receive the key, not the index. In the example above, choosing "Red"
            // invokes them with 7.
            onSelectMethod.Invoke(keys[i]);
        });

        // Reapplies any interactable state set before Start.
        this.SetInteractable(this.interactable);
    }
}
