using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using AppSQL;
using Action = AppSQL.Action;

/// <summary>
/// The session screen, built from TempData: the location chosen in SelectLocation, the current
/// karma, the session rules (PLANING) and the positions played in order with the actions done in
/// them (PLAY). Ending the session leads to Aftercare; back pressed twice resets the session.
/// </summary>
public class PlanRules : Controller
{
    /// <summary>
    /// Seconds in one unit of each ActionType, indexed by (int)ActionType as Language.ACTIONTYPES.
    /// </summary>
    private static readonly int[] unitSeconds = new int[] { 0, 0, 1, 60, 3600, 86400 };

    /// <summary>
    /// Progress of each action of the session, by the action object itself: presses left for
    /// Times, the end of the countdown (Time.time) for the time types. RefreshController carries
    /// it over to the rebuilt screen.
    /// </summary>
    private Dictionary<Action, float> progress = new Dictionary<Action, float>(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// The countdown texts on the screen, updated every frame.
    /// </summary>
    private Dictionary<TextView, Action> countdowns;

    private void Start()
    {
        GetEngine().SendAnalytics("PlanRules", string.Empty);

        GetEngine().SetTitle(_.SESSION + " » " + _.PLANING);
        countdowns = new Dictionary<TextView, Action>();

        AddView<IconTextView>().SetIcon(AppIcon.KARMA).SetText(_.KARMA + ": " + TempData.GetTempKarma());

        // Location of this session
        Location location = TempData.location;
        AddView<IconTextView>().SetIcon(AppIcon.LOCATIONS).SetText(_.LOCATION);
        if (location.ID != 0)
        {
            AddView<ListItemView>()
                .SetImage(location.Image)
                .SetTitle(location.Name)
                .SetDescription(location.Description);
        }
        else
        {
            AddView<TextView>().SetText(_.NOTHING_CHOSEN(_.LOCATION));
        }
        AddView<TextView>().SetText(string.Empty);

        // Rules of this session; tapping one settles it.
        AddView<IconTextView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.PLANING);
        if (TempData.tempRules.Count > 0)
        {
            foreach (Rule rule in TempData.tempRules)
            {
                Rule curRule = rule;
                AddView<ListItemView>()
                    .SetImage(rule.Image)
                    .SetTitle(rule.Name)
                    .SetDescription(rule.Description)
                    .SetKarma(rule.GoodKarma, rule.BadKarma)
                    .OnClick(() => SettleRule(curRule));
            }
        }
        else
        {
            AddView<TextView>().SetText(_.NOTHING_CHOSEN(_.RULE).S);
        }
        AddView<IconButtonView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.RULE_AT_LOCATION).OnClick(() =>
        {
            Choose(UsableRules(), _.RULE_AT_LOCATION, _.RULE, rule => TempData.tempRules.Add(rule));
        });
        AddView<IconButtonView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.RANDOMIZE).OnClick(() =>
        {
            Pick(UsableRules(), _.RULE, rule => TempData.tempRules.Add(rule));
        });
        AddView<TextView>().SetText(string.Empty);

        // Positions played in order, each with its actions; only the open one takes new actions.
        AddView<IconTextView>().SetIcon(AppIcon.POSITIONS).SetText(_.PLAY);
        Actions softLimits = TempData.profile.SoftLimits;
        foreach (PositionAction played in TempData.positions)
        {
            PositionAction curPlayed = played;
            AddView<ListItemView>()
                .SetImage(played.position.Image)
                .SetTitle(played.position.Name)
                .SetDescription(played.position.Description);
            VerticalLayoutView actions = AddView<VerticalLayoutView>().SetIndent(15);
            foreach (Action action in played.actions)
            {
                ShowAction(actions, action, softLimits);
            }
            if (played.open)
            {
                actions.AddView<IconButtonView>().SetIcon(AppIcon.ACTIONS).SetText(_.NEW(_.ACTION)).OnClick(() =>
                {
                    Choose(UsableActions(curPlayed.position), _.CHOOSE(_.ACTION), _.ACTION, action => AddAction(curPlayed, action));
                });
                actions.AddView<IconButtonView>().SetIcon(AppIcon.ACTIONS).SetText(_.RANDOMIZE).OnClick(() =>
                {
                    Pick(UsableActions(curPlayed.position), _.ACTION, action => AddAction(curPlayed, action));
                });
            }
        }
        // The first position starts the session.
        AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(TempData.positions.Count == 0 ? _.START(_.SESSION) : _.NEW(_.POSITION)).OnClick(() =>
        {
            Choose(UsablePositions(), _.CHOOSE(_.POSITION), _.POSITION, AddPosition);
        });
        AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.RANDOMIZE).OnClick(() =>
        {
            Pick(UsablePositions(), _.POSITION, AddPosition);
        });

        // End of the session
        GetEngine().GetActionHolder().AddView<IconButtonView>()
            .SetIcon(AppIcon.SESSION)
            .SetText(_.END(_.SESSION))
            .OnClick(() =>
            {
                AddModal<ConfirmationModal>().SetIcon(AppIcon.SESSION).SetText(_.END(_.SESSION)).OnConfirm(() =>
                {
                    ChangeController<Aftercare>();
                });
            });

        // The first back press warns; a second one within doubleTabDelaySeconds drops the session
        // and returns to the profile.
        GetEngine().OverrideBackButton(() =>
        {
            GetEngine().GetNotification().Notify(_.THIS_WILL_RESET_SESSION, GetConfig().doubleTabDelaySeconds);
            GetEngine().OnBackButton(() =>
            {
                TempData.Reset();
                ResetToController<MainMenu>()
                    .ChangeController<ProfilesController>()
                    .ChangeController<ProfileController>();
            });
            Invoke("RestoreButton", GetConfig().doubleTabDelaySeconds);
        });
    }

    private void Update()
    {
        foreach (KeyValuePair<TextView, Action> countdown in countdowns)
        {
            countdown.Key.SetText(Countdown(countdown.Value));
        }
    }

    private void RestoreButton()
    {
        GetEngine().RestorePreviousBackButtonHandler();
    }

    /// <summary>
    /// One action of a position. Times counts down by one a press; a time type counts down Value
    /// units once pressed; None applies once. Soft limits are marked.
    /// </summary>
    private void ShowAction(View parent, Action action, Actions softLimits)
    {
        ListItemView row = parent.AddView<ListItemView>()
            .SetImage(action.Image)
            .SetTitle((softLimits.Contains(action) ? AppIcon.SOFT_LIMITS + " " : string.Empty) + action.Name)
            .SetDescription(action.Description)
            .SetKarma(action.Karma);
        if (action.Type == ActionType.Times)
        {
            TallyView counter = parent.AddView<TallyView>().SetValue(progress.ContainsKey(action) ? (int)progress[action] : action.Value);
            row.OnClick(() =>
            {
                progress[action] = Mathf.Max(0, counter.GetValue() - 1);
                counter.SetValue((int)progress[action]);
            });
        }
        else if (action.Type != ActionType.None)
        {
            countdowns.Add(parent.AddView<TextView>().SetText(Countdown(action)), action);
            row.OnClick(() =>
            {
                if (!progress.ContainsKey(action))
                {
                    progress[action] = Time.time + action.Value * unitSeconds[(int)action.Type];
                }
            });
        }
    }

    /// <summary>
    /// Value and unit until the countdown is started, then the time left.
    /// </summary>
    private string Countdown(Action action)
    {
        if (!progress.ContainsKey(action))
        {
            return action.Value + " " + _.ACTIONTYPE(action.Type);
        }
        return TimeSpan.FromSeconds(Math.Ceiling(Math.Max(0, progress[action] - Time.time))).ToString();
    }

    /// <summary>
    /// Asks the outcome of a session rule: success adds its GoodKarma, failure its BadKarma, each
    /// as entered; every choice takes the rule out of the session.
    /// </summary>
    private void SettleRule(Rule rule)
    {
        ModalView modal = AddModal<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.SESSION_RULES).SetText(rule.Name);
        modal.AddView<IconButtonView>().SetIcon(AppIcon.THUMBS_UP).SetText(_.SUCCEDED(_.RULE)).OnClick(() => EndRule(rule, rule.GoodKarma));
        modal.AddView<IconButtonView>().SetIcon(AppIcon.NEW_FAILURE).SetText(_.FAILED(_.RULE)).OnClick(() => EndRule(rule, rule.BadKarma));
        modal.AddView<IconButtonView>().SetIcon(AppIcon.REMOVE).SetText(_.JUST_REMOVE).OnClick(() => EndRule(rule, 0));
        modal.AddView<TextView>().SetText(string.Empty);
        modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(() => modal.Close());
    }

    private void EndRule(Rule rule, int karma)
    {
        TempData.tempKarma += karma;
        TempData.tempRules.Remove(rule);
        RefreshController();
    }

    /// <summary>
    /// Moving on to a new position closes the one before.
    /// </summary>
    private void AddPosition(Position position)
    {
        foreach (PositionAction played in TempData.positions)
        {
            played.open = false;
        }
        TempData.positions.Add(new PositionAction(position));
    }

    /// <summary>
    /// An action trades its karma: a reward (positive) costs karma, a punishment gives it back.
    /// </summary>
    private void AddAction(PositionAction played, Action action)
    {
        played.actions.Add(action);
        TempData.tempKarma -= action.Karma;
    }

    /// <summary>
    /// Multi-select chooser over the usable items; the chosen ones are added in the order chosen.
    /// </summary>
    private void Choose<T>(List<T> usable, string title, WORD type, UnityAction<T> add) where T : IEntity
    {
        if (usable.Count == 0)
        {
            NotifyError(_.EMPTY(type).S);
            return;
        }
        Dictionary<T, bool> chosen = new Dictionary<T, bool>();
        AddModal<EntityChooserModal<T>>().SetTitle(title).SetAll(usable).SetChosen(new List<T>()).SetDict(chosen).OnConfirm(() =>
        {
            foreach (KeyValuePair<T, bool> pair in chosen)
            {
                if (pair.Value)
                {
                    add(pair.Key);
                }
            }
            RefreshController();
        });
    }

    /// <summary>
    /// Adds one of the usable items at random.
    /// </summary>
    private void Pick<T>(List<T> usable, WORD type, UnityAction<T> add)
    {
        if (usable.Count == 0)
        {
            NotifyError(_.EMPTY(type).S);
            return;
        }
        add(usable[Randomize.Int(usable.Count)]);
        RefreshController();
    }

    /// <summary>
    /// An item is usable at the session's location when it needs no toy or all its toys are linked
    /// to the location; a location without toys filters nothing.
    /// </summary>
    private static bool AtLocation(Tools linked, Tools needed)
    {
        return linked.Count == 0 || needed.TrueForAll(tool => linked.Contains(tool));
    }

    /// <summary>
    /// Rules usable at the location and not yet in the session.
    /// </summary>
    private Rules UsableRules()
    {
        Tools linked = TempData.location.Tools;
        Rules rules = new Rules(RuleSource.Rules);
        rules.RemoveAll(rule => TempData.tempRules.Contains(rule) || !AtLocation(linked, rule.Tools));
        return rules;
    }

    private Positions UsablePositions()
    {
        Tools linked = TempData.location.Tools;
        Positions positions = new Positions(PositionSource.Positions);
        positions.RemoveAll(position => !AtLocation(linked, position.Tools));
        return positions;
    }

    /// <summary>
    /// Actions of the position usable at the location; hard limits of the profile are never
    /// offered.
    /// </summary>
    private Actions UsableActions(Position position)
    {
        Tools linked = TempData.location.Tools;
        Actions hardLimits = TempData.profile.HardLimits;
        Actions actions = position.Actions;
        actions.RemoveAll(action => hardLimits.Contains(action) || !AtLocation(linked, action.Tools));
        return actions;
    }
}
