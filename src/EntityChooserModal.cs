/*
 * Builds a modal that lists entities as toggles and records the user's changes in a
 * caller-supplied dictionary instead of changing the chosen list. SetAll, SetChosen and SetDict
 * must run before Start, because Start reads all three to build the rows. When the entities are
 * sortable, SetAll has already sorted them by category, and Start groups adjacent entities under
 * collapsible headers with a select-all checkbox. Accept fires the confirm listeners and leaves
 * the dictionary for the caller to apply, while Cancel clears the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AppSQL;

public class EntityListEvent<T> : UnityEvent<List<T>>
{
    public EntityListEvent()
    {
    }
}

public class EntityChooserModal<T> : ModalView, IEntityChooser<T> where T : IEntity
{
    /// <summary>
    /// chosenEntities sets the initial state of each toggle. dict overrides that state for every
    /// entity the user has touched.
    /// </summary>
    List<T> chosenEntities;
    List<T> allEntities;
    /// <summary>
    /// Ignored entities are still listed, but their toggles are not interactable.
    /// </summary>
    List<T> ignoredEntities = new List<T>();
    UnityEvent confirmEvent = new UnityEvent();
    string title;
    /// <summary>
    /// Shared with the caller: each toggle change is written here keyed by entity, and the caller
    /// reads it after confirm.
    /// </summary>
    Dictionary<T, bool> dict;

    public string ContextIcon
    {
        get
        {
            if (typeof(T) == typeof(AppSQL.Action))
            {
                return AppIcon.ACTIONS;
            }
            if (typeof(T) == typeof(AppSQL.Category))
            {
                return AppIcon.CATEGORY;
            }
            if (typeof(T) == typeof(AppSQL.Location))
            {
                return AppIcon.LOCATIONS;
            }
            if (typeof(T) == typeof(AppSQL.Position))
            {
                return AppIcon.POSITIONS;
            }
            if (typeof(T) == typeof(AppSQL.Profile))
            {
                return AppIcon.PROFILES;
            }
            if (typeof(T) == typeof(AppSQL.Regulation))
            {
                return AppIcon.REGULATIONS;
            }
            if (typeof(T) == typeof(AppSQL.Rule))
            {
                return AppIcon.RULES;
            }
            if (typeof(T) == typeof(AppSQL.Tool))
            {
                return AppIcon.TOOLS;
            }
            // Entity types without a mapping get an empty icon.
            return string.Empty;
        }
    }

    private void Start()
    {
        // Without a title set through SetTitle, a generic "choose" heading is shown.
        AddView<IconTextView>().SetIcon(this.ContextIcon).SetAlign(TextAnchor.MiddleCenter).SetText(this.title ?? Language.CHOOSE(new WORD()));

        // Grouping depends on the first entity only, and it relies on SetAll having sorted by
        // category so that entities of one category sit next to each other.
        if (allEntities.Count != 0 && allEntities[0] is ISortable)
        {
            Category lastCategory = null;
            VerticalLayoutView collapseContainer = null;
            IconButtonButtonView collapseButton = null;

            foreach (T entity in allEntities)
            {
                T curEntity = entity;
                // Per-iteration copies, so each row's closures bind to the group container and
                // header the row belongs to, not to whatever group the loop reaches later.
                VerticalLayoutView last = collapseContainer;
                IconButtonButtonView lastButton = collapseButton;
                ISortable sortable = entity as ISortable;

                // A new group starts whenever the category ID changes from the previous entity's
                // category ID.
                if (lastCategory == null || lastCategory.ID != sortable.Category.ID)
                {
                    lastCategory = sortable.Category;
                    // The header starts with the checked icon, and it switches to unchecked as
                    // soon as any entity in the group is unchecked.
                    collapseButton = AddView<IconButtonButtonView>().SetRightIcon(AppIcon.CHECKBOX_CHECKED)
                        .SetText(sortable.Category.Name == string.Empty ? Language.NONE : sortable.Category.Name).SetIcon(Language.Colorize(sortable.Category.Color, AppIcon.CATEGORY));
                    collapseContainer = AddView<VerticalLayoutView>().SetIndent(15);
                    last = collapseContainer;
                    lastButton = collapseButton;
                    collapseButton.OnClick(delegate ()
                    {
                        last.Toggle();
                    });
                    // Each group has its own flag. The first right-button click sets every toggle
                    // to true; the flag then flips to false and the icon shows checked. The next
                    // click sets every toggle to false and shows unchecked.
                    bool lastClick = true;
                    collapseButton.OnRightButtonClick(delegate ()
                    {
                        foreach (ListItemToggleView v in last.GetComponentsInChildren<ListItemToggleView>())
                        {
                            if (v.GetValue() != lastClick)
                            {
                                // The change event is invoked only for toggles whose value
                                // differs, so their OnChange handler records each real change in
                                // dict.
                                v.toggleComponent.onValueChanged.Invoke(lastClick);
                            }
                            v.SetValue(lastClick);
                        }
                        lastClick = !lastClick;
                        if (lastClick == true)
                        {
                            lastButton.SetRightIcon(AppIcon.CHECKBOX_UNCHECKED);
                        }
                        else
                        {
                            lastButton.SetRightIcon(AppIcon.CHECKBOX_CHECKED);
                        }

                    });
                    // Groups start collapsed, and clicking the header text toggles them open.
                    last.Hide();
                }

                // A recorded change in dict takes priority over the chosen list, so reopening with
                // the same dictionary shows the earlier edits.
                bool value = dict.ContainsKey(entity) ? dict[entity] : chosenEntities.Contains(entity);
                if (value == false)
                {
                    lastButton.SetRightIcon(AppIcon.CHECKBOX_UNCHECKED);
                }

                ListItemToggleView toggler = last.AddView<ListItemToggleView>().SetTitle(entity.Name).
                    SetDescription(entity.Description).SetImage(entity.Image).
                    SetValue(value).OnChange(delegate (bool val)
                    {
                        // Any single change marks the group header unchecked.
                        lastButton.SetRightIcon(AppIcon.CHECKBOX_UNCHECKED);

                        if (dict.ContainsKey(curEntity))
                        {
                            dict[curEntity] = val;
                        }
                        else
                        {
                            dict.Add(curEntity, val);
                        }
                    });

                // Ignored entities are checked per row, so they appear with their current state
                // but cannot be toggled.
                toggler.toggleComponent.interactable = !ignoredEntities.Contains(curEntity);
            }
        }
        else
        {
            // Flat list used when the entities are not sortable or the list is empty.
            foreach (T entity in allEntities)
            {
                T curEntity = entity;
                bool value = dict.ContainsKey(entity) ? dict[entity] : chosenEntities.Contains(entity);
                ListItemToggleView toggler = AddView<ListItemToggleView>().SetTitle(entity.Name).
                    SetDescription(entity.Description).SetImage(entity.Image).
                    SetValue(value).OnChange(delegate (bool val)
                    {
                        if (dict.ContainsKey(curEntity))
                        {
                            dict[curEntity] = val;
                        }
                        else
                        {
                            dict.Add(curEntity, val);
                        }
                    });
                toggler.toggleComponent.interactable = !ignoredEntities.Contains(entity);
            }
        }

        AddView<SplitButtonView>().SetLeftText(Language.CANCEL).
            SetRightText(Language.ACCEPT).OnClickLeftButton(delegate ()
            {
                // Cancel empties the caller's dictionary, which discards every recorded change,
                // including changes from earlier openings that shared it.
                dict.Clear();
                Close();
            }).OnClickRightButton(delegate ()
            {
                // Accept leaves dict filled and lets confirm listeners apply it.
                confirmEvent.Invoke();
                Close();
            });
    }

    public EntityChooserModal<T> SetDict(Dictionary<T, bool> value)
    {
        dict = value;
        return this;
    }

    public List<T> GetChosen()
    {
        return chosenEntities;
    }

    public List<T> GetAll()
    {
        return allEntities;
    }

    public string GetTitle()
    {
        return title;
    }

    public EntityChooserModal<T> SetChosen(List<T> value)
    {
        chosenEntities = value;

        return this;
    }

    /// <summary>
    /// Sorts the caller's list in place before storing it. For the five listed types the list must
    /// actually be that type's collection class, because it is cast to that class for a category
    /// sort.
    /// </summary>
    public EntityChooserModal<T> SetAll(List<T> value)
    {
        if (typeof(T) == typeof(AppSQL.Tool))
        {
            (value as Tools).SortAsc(SortType.Category);
        }
        else if (typeof(T) == typeof(AppSQL.Rule))
        {
            (value as Rules).SortAsc(SortType.Category);
        }
        else if (typeof(T) == typeof(AppSQL.Regulation))
        {
            (value as Regulations).SortAsc(SortType.Category);
        }
        else if (typeof(T) == typeof(AppSQL.Position))
        {
            (value as Positions).SortAsc(SortType.Category);
        }
        else if (typeof(T) == typeof(AppSQL.Action))
        {
            (value as Actions).SortAsc(SortType.Category);
        }
        else
        {
            // Other types sort by name and break ties by description. For example, ("B",""),
            // ("A","y") and ("A","x") end up as A/x, A/y, B.
            value.Sort((x, y) => x.Name.Equals(y.Name) ? x.Description.CompareTo(y.Description) : x.Name.CompareTo(y.Name));
        }

        allEntities = value;

        return this;
    }

    public EntityChooserModal<T> SetTitle(string value)
    {
        title = value;

        return this;
    }

    public EntityChooserModal<T> OnConfirm(UnityAction value)
    {
        confirmEvent.AddListener(value);

        return this;
    }

    public EntityChooserModal<T> SetIgnored(List<T> value)
    {
        ignoredEntities = value;
        return this;
    }
}
