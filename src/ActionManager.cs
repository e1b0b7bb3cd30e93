/*
 * Builds a screen that lists the stored actions and lets the user create, edit and re-sort them
 * through modal forms. Start loads the actions into the shared actions field. Depending on the
 * saved sort setting, it either groups them under collapsible category headers or lists them flat,
 * and it wires each row's tap to EditAction and its long press to a context modal. AddNewAction
 * and EditAction build near-identical forms. In both, position and tool choices collect in
 * dictionaries that the chooser modals fill, and these are written against the action's ID on
 * accept. Accepting a form or switching the sort method refreshes the controller so the list is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

public class ActionManager : Controller
{
    /// <summary>
    /// Filled by Start and read by AddNewAction, both for the limit check and to add new entries,
    /// so Start must have run before AddNewAction is called.
    /// </summary>
    AppSQL.Actions actions;

    private void Start()
    {
        GetEngine().SendAnalytics("Actions", string.Empty);
        // The tour runs at most once: the "Tour_Actions" key is stored right after it is shown,
        // and later visits only test whether the key exists, not its value.
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Actions"))
        {
            Tour(_.TOUR_ACTIONS);
            GetEngine().settings.Add("Tour_Actions", true);
        }
        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.ACTION.S);
        // Name order is the starting order; the category and description sorts below are applied
        // on top of it.
        actions = new AppSQL.Actions(AppSQL.ActionSource.Actions).SortAsc(SortType.Name);
        if (actions.Count > 0)
        {
            // The header text is looked up by the stored SortMethod integer, so SORT_METHODS needs
            // an entry for every value that SwitchSortMethod can cycle to.
            AddView<IconTextView>().SetAlign(TextAnchor.MiddleCenter).SetIcon(AppIcon.FILTER).SetText((string)_.SORT_METHOD + _.SORT_METHODS[GetEngine().settings.SortMethod]);
            if (GetEngine().settings.SortMethod == (int)SortType.Category)
            {
                actions.SortAsc(SortType.Category);
                AppSQL.Category curCategory = null;
                VerticalLayoutView curLayout = null;
                // Rows are sorted by category, so a header is created only when the category ID
                // differs from the previous row's. This grouping relies on actions of the same
                // category lying next to each other.
                foreach (AppSQL.Action action in actions)
                {
                    // A local copy is captured by the row lambdas so each row edits its own
                    // action.
                    AppSQL.Action contextAction = action;
                    // last is declared per iteration, so each header's click lambda toggles the
                    // layout created with it. Capturing curLayout instead would make every header
                    // toggle whichever layout was created most recently.
                    VerticalLayoutView last = curLayout;
                    if (curCategory == null || curCategory.ID != action.Category.ID)
                    {
                        curCategory = action.Category;
                        // An action whose category name is empty gets a header with the none label
                        // instead of a blank button.
                        IconButtonView btn = AddView<IconButtonView>().SetText(action.Category.Name == string.Empty ? _.NONE : action.Category.Name).SetIcon(_.Colorize(action.Category.Color, AppIcon.CATEGORY));
                        curLayout = AddView<VerticalLayoutView>().SetIndent(15);
                        last = curLayout;
                        btn.OnClick(() =>
                        {
                            last.Toggle();
                        });
                        // Each group starts collapsed; clicking its header shows or hides it.
                        last.Hide();
                    }
                    last.AddView<ListItemView>().SetTitle(action.Name).SetDescription(action.Description).SetKarma(action.Karma).SetImage(action.Image).OnClick(() =>
                    {
                        EditAction(contextAction);
                    }).OnLongPress(() =>
                    {
                        AddModal<ActionContextModal>().SetContext(contextAction).OnEdit(() =>
                        {
                            EditAction(contextAction);
                        });
                    });
                }
            }
            else
            {
                // Any sort method other than Category or Description keeps the name order set
                // above.
                if (GetEngine().settings.SortMethod == (int)SortType.Description)
                {
                    actions.SortAsc(SortType.Description);
                }
                foreach (AppSQL.Action action in actions)
                {
                    AppSQL.Action curAction = action;
                    AddView<ListItemView>().SetImage(action.Image).SetTitle(action.Name).SetDescription(action.Description).SetKarma(action.Karma).OnClick(() =>
                    {
                        EditAction(curAction);
                    }).OnLongPress(() =>
                    {
                        AddModal<ActionContextModal>().SetContext(curAction).OnEdit(() =>
                        {
                            EditAction(curAction);
                        });
                    });
                }
            }
            // Toolbar buttons go into the engine's action holder in this order: the optional API
            // button, then filter, then add.
            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() =>
                {
                    ChangeController<APIListController>().SetContext<AppSQL.Action>();
                });
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.FILTER).OnClick(() =>
            {
                SwitchSortMethod();
            });
            GetEngine().GetActionHolder().AddView<FloatView>();
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() =>
            {
                AddNewAction();
            });
        }
        else
        {
            // With no actions there is nothing to sort, so only the API button may be added to the
            // action holder, and the add button is placed in the content itself.
            AddView<TextView>().SetText(_.EMPTY(_.ACTION).S);
            AddView<TextView>().SetText(_.CREATE_REQUEST);
            AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() =>
            {
                AddNewAction();
            });
            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() =>
                {
                    ChangeController<APIListController>().SetContext<AppSQL.Action>();
                });
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
        }
    }

    public void AddNewAction()
    {
        // Pro users skip the limit; otherwise the count must be strictly below actionLimit. For
        // example, with a limit of 10 and 10 stored actions, the limit modal is shown.
        if (GetConfig.Invoke().proVersion || actions.Count < GetEngine.Invoke().GetConfig().actionLimit)
        {
            // Starts as an empty Image rather than null, so a new action is always given an Image
            // object even when none is picked.
            AppSQL.Image selectedImage = new AppSQL.Image();
            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
            modal.AddView<IconTextView>().SetIcon(AppIcon.ACTIONS).SetText(_.CREATE(_.ACTION));
            InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
            TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION);
            DropdownView category = modal.AddView<DropdownView>();
            // Option 0 stands for no category. It is preselected, and on accept it leaves the new
            // action's category unset.
            category.AddOption(0, _.NONE);
            category.SetValue(0);
            foreach (AppSQL.Category c in new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName())
            {
                // Names without a colon are shown as top-level entries with a marker. For names
                // with a colon, the lazy regex replaces each segment up to and including a colon
                // with four spaces. For example, "A:B" becomes four spaces plus "    B", and
                // "A:B:C" gets eight spaces after the leading four before "C".
                if (!c.Name.Contains(":"))
                {
                    category.AddOption(c.ID, _.Colorize(c.Color, "▼ " + c.Name));
                }
                else
                {
                    category.AddOption(c.ID, _.Colorize(c.Color, "    " + Regex.Replace(c.Name, ".*?\\:", "    ")));
                }
            }
            HorizontalLayoutView item = modal.AddView<HorizontalLayoutView>();
            // Only integers can be typed here; the text is turned into a number with Parse when
            // the form is accepted.
            InputView value = item.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(UnityEngine.UI.InputField.CharacterValidation.Integer);
            DropdownView dropdown = item.AddView<DropdownView>();
            // On accept, the selected dropdown value is cast straight to ActionType, so option
            // values must match that enum's values.
            AppSQL.Action.LoadActionTypes(dropdown);
            dropdown.SetValue(0);
            InputView karma = modal.AddView<InputView>().SetDescription(_.KARMA);
            SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(_.NOTHING_CHOSEN(_.IMAGE));
            spriteBtn.OnClick(() =>
            {
                AddModal<SpriteChooserModal>().OnImageSelected((AppSQL.Image img) =>
                {
                    spriteBtn.SetSprite(img.GetSmallImage());
                    spriteBtn.SetText(img.Name);
                    selectedImage = img;
                });
            });
            // Passed to the chooser through SetDict and filled there. If it is still empty on
            // accept, no position update is written. A new action has no links yet, so the chooser
            // starts with an empty chosen list.
            Dictionary<AppSQL.Position, bool> positionsChanged = new Dictionary<AppSQL.Position, bool>();
            modal.AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.CHOOSE(_.POSITION).S).OnClick(() =>
            {
                // Positions are re-queried on every click, so positions created after the form
                // opened are still offered, and an error is shown when none exist.
                if (new AppSQL.Positions(AppSQL.PositionSource.Positions).Count == 0)
                {
                    NotifyError(_.EMPTY(_.POSITION).S);
                }
                else
                {
                    AddModal<PositionsChooser>().SetTitle(_.CHOOSE(_.POSITION).S).SetAll(new AppSQL.Positions(AppSQL.PositionSource.Positions)).SetChosen(new List<AppSQL.Position>()).SetDict(positionsChanged);
                }
            });
            Dictionary<AppSQL.Tool, bool> toolsChanged = new Dictionary<AppSQL.Tool, bool>();
            modal.AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() =>
            {
                if (new AppSQL.Tools(AppSQL.ToolSource.Tools).Count == 0)
                {
                    NotifyError(_.EMPTY(_.TOY).S);
                }
                else
                {
                    AddModal<ToolsChooser>().SetTitle(_.CHOOSE(_.TOY).S).SetAll(new AppSQL.Tools(AppSQL.ToolSource.Tools)).SetChosen(new List<AppSQL.Tool>()).SetDict(toolsChanged);
                }
            });
            modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() =>
            {
                modal.Close();
            }).OnClickRightButton(() =>
            {
                // Names shorter than three characters, such as "ab", are rejected with an error
                // and the modal stays open for correction.
                if (name.GetValue().Length < 3)
                {
                    NotifyError(_.TOO_SHORT(_.NAME));
                }
                else
                {
                    AppSQL.Action action = new AppSQL.Action();
                    if (category.GetValue() != 0)
                    {
                        action.Category = new AppSQL.Category(category.GetValue());
                    }
                    action.Name = name.GetValue();
                    action.Description = desc.GetValue();
                    action.Image = selectedImage;
                    action.Karma = Parse(karma.GetValue());
                    action.Type = (AppSQL.ActionType)dropdown.GetValue();
                    action.Value = Parse(value.GetValue());
                    // The action is added before its position and tool links are written, because
                    // those updates are keyed on action.ID.
                    actions.Add(action);
                    if (positionsChanged.Count > 0)
                    {
                        new AppSQL.Positions(AppSQL.PositionSource.Actions, action.ID, false).Update(positionsChanged);
                    }
                    if (toolsChanged.Count > 0)
                    {
                        new AppSQL.Tools(AppSQL.ToolSource.Actions, action.ID, false).Update(toolsChanged);
                    }
                    modal.Close();
                    GetEngine().SendAnalytics("NewAction", action.Name);
                    // Rebuilds the screen so the new action appears under the current sort.
                    GetEngine().RefreshController();
                }
            });
        }
        else
        {
            // Opened when the free limit is reached. The buy button leaves the modal open, and
            // only the back button closes it.
            ModalView limitModal = AddModal<ModalView>();
            limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
            // Shows the current count against the configured limit, for example 10 of 10.
            limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.ACTION, actions.Count, GetEngine.Invoke().GetConfig().actionLimit));
            limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() =>
            {
                limitModal.Close();
            }).OnClickRightButton(() =>
            {
                GetEngine.Invoke().GetAppLimits().BuyPremium();
            });
        }
    }

    /// <summary>
    /// Prefills the form from the action's raw name and description rather than the display
    /// properties. It changes the passed object in place, and only when the form is accepted.
    /// </summary>
    private void EditAction(AppSQL.Action action)
    {
        // Stays null unless an image is picked, in which case the action's existing image is
        // replaced on accept.
        AppSQL.Image newImage = null;
        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(_.ACTION));
        InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(action.RawName);
        TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(action.RawDescription);
        DropdownView category = modal.AddView<DropdownView>();
        category.AddOption(0, _.NONE);
        foreach (AppSQL.Category c in new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName())
        {
            if (!c.Name.Contains(":"))
            {
                category.AddOption(c.ID, _.Colorize(c.Color, "▼ " + c.Name));
            }
            else
            {
                category.AddOption(c.ID, _.Colorize(c.Color, "    " + Regex.Replace(c.Name, ".*?\\:", "    ")));
            }
        }
        // The value is set after all options are added so the action's current category can be
        // selected. This line reads action.Category.ID directly, as Start does.
        category.SetValue(action.Category.ID);
        HorizontalLayoutView item = modal.AddView<HorizontalLayoutView>();
        InputView value = item.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(UnityEngine.UI.InputField.CharacterValidation.Integer).SetValue(action.Value.ToString());
        DropdownView dropdown = item.AddView<DropdownView>();
        AppSQL.Action.LoadActionTypes(dropdown);
        dropdown.SetValue((int)action.Type);
        InputView karma = modal.AddView<InputView>().SetDescription(_.KARMA).SetValue(action.Karma.ToString());
        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(action.Image.Name).SetSprite(action.Image.GetSmallImage());
        spriteBtn.OnClick(() =>
        {
            AddModal<SpriteChooserModal>().OnImageSelected((AppSQL.Image img) =>
            {
                spriteBtn.SetSprite(img.GetSmallImage());
                spriteBtn.SetText(img.Name);
                newImage = img;
            });
        });
        Dictionary<AppSQL.Position, bool> positionsChanged = new Dictionary<AppSQL.Position, bool>();
        modal.AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.CHOOSE(_.POSITION)).OnClick(() =>
        {
            if (new AppSQL.Positions(AppSQL.PositionSource.Positions).Count == 0)
            {
                NotifyError(_.EMPTY(_.POSITION).S);
            }
            else
            {
                // The chooser opens with the action's current links preselected. Only the toggles
                // the user makes are recorded in positionsChanged.
                AddModal<PositionsChooser>().SetTitle(_.CHOOSE(_.POSITION).S).SetAll(new AppSQL.Positions(AppSQL.PositionSource.Positions)).SetChosen(new AppSQL.Positions(AppSQL.PositionSource.Actions, action.ID, true)).SetDict(positionsChanged);
            }
        });
        Dictionary<AppSQL.Tool, bool> toolsChanged = new Dictionary<AppSQL.Tool, bool>();
        modal.AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() =>
        {
            if (new AppSQL.Tools(AppSQL.ToolSource.Tools).Count == 0)
            {
                NotifyError(_.EMPTY(_.TOY).S);
            }
            else
            {
                AddModal<ToolsChooser>().SetTitle(_.CHOOSE(_.TOY).S).SetAll(new AppSQL.Tools(AppSQL.ToolSource.Tools)).SetChosen(new AppSQL.Tools(AppSQL.ToolSource.Actions, action.ID, true)).SetDict(toolsChanged);
            }
        });
        modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() =>
        {
            modal.Close();
        }).OnClickRightButton(() =>
        {
            if (name.GetValue().Length < 3)
            {
                NotifyError(_.TOO_SHORT(_.NAME));
            }
            else
            {
                // Unlike creation, choosing the none option here replaces the category with a
                // fresh default Category, clearing any previous one.
                if (category.GetValue() != 0)
                {
                    action.Category = new AppSQL.Category(category.GetValue());
                }
                else
                {
                    action.Category = new AppSQL.Category();
                }
                action.Name = name.GetValue();
                action.Description = desc.GetValue();
                action.Karma = Parse(karma.GetValue());
                action.Type = (AppSQL.ActionType)dropdown.GetValue();
                action.Value = Parse(value.GetValue());
                // The old image is kept unless one was picked in this session.
                if (newImage != null)
                {
                    action.Image = newImage;
                }
                // Links are written only when a chooser recorded changes, so opening the form and
                // accepting it without using a chooser leaves positions and tools untouched.
                if (positionsChanged.Count > 0)
                {
                    new AppSQL.Positions(AppSQL.PositionSource.Actions, action.ID, false).Update(positionsChanged);
                }
                if (toolsChanged.Count > 0)
                {
                    new AppSQL.Tools(AppSQL.ToolSource.Actions, action.ID, false).Update(toolsChanged);
                }
                modal.Close();
                GetEngine().RefreshController();
            }
        });
    }

    void SwitchSortMethod()
    {
        // Steps to the next SortType index and wraps to 0 after the last. With three enum names
        // the order runs 0, 1, 2, 0. This assumes the enum's values run from 0 without gaps,
        // because the count comes from Enum.GetNames.
        GetEngine().settings.SortMethod = GetEngine().settings.SortMethod + 1 >= Enum.GetNames(typeof(SortType)).Length ? 0 : GetEngine().settings.SortMethod + 1;
        // The new setting is stored before the refresh, so the rebuilt screen reads the updated
        // sort method.
        RefreshController();
    }
}
