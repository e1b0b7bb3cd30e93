/*
 * Shows a clickable text icon; each setter returns the view itself, so calls can be chained, e.g.
 * SetIcon(AppIcon.ADD).OnClick(handler).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Small floating icon button, placed in the engine's action holder.
/// </summary>
public class ActionButtonView : View, IIcon<ActionButtonView>, IButton<ActionButtonView>
{
    public Button buttonComponent;
    public Text iconComponent;

    public ActionButtonView() : base()
    {
        // Engine.AddView makes a throwaway instance only to read this path, then loads the prefab
        // from Resources with it.
        this.prefabPath = "Simple/ActionButton";
    }

    public ActionButtonView SetIcon(string value)
    {
        this.iconComponent.text = value;
        return this;
    }

    public string GetIcon()
    {
        return this.iconComponent.text;
    }

    public ActionButtonView OnClick(UnityAction value)
    {
        // AddListener adds rather than replaces, so each call to OnClick adds one more handler
        // that runs on every click.
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }
}
