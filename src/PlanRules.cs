using UnityEngine;

using AppSQL;

/// <summary>
/// Planning step of the session: shows the location chosen in SelectLocation (TempData.location)
/// and the session rules (TempData.tempRules). Ending the session leads to Aftercare.
/// </summary>
public class PlanRules : Controller
{
    private void Start()
    {
        GetEngine().SendAnalytics("PlanRules", string.Empty);

        GetEngine().SetTitle(_.SESSION + " » " + _.PLANING);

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

        // Rules of this session
        AddView<IconTextView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.RULE.S);
        if (TempData.tempRules.Count > 0)
        {
            foreach (Rule rule in TempData.tempRules)
            {
                AddView<ListItemView>()
                    .SetImage(rule.Image)
                    .SetTitle(rule.Name)
                    .SetDescription(rule.Description);
            }
        }
        else
        {
            AddView<TextView>().SetText(_.NOTHING_CHOSEN(_.RULE).S);
        }

        // End of the session
        GetEngine().GetActionHolder().AddView<IconButtonView>()
            .SetIcon(AppIcon.SESSION)
            .SetText(_.END(_.SESSION))
            .OnClick(() =>
            {
                ChangeController<Aftercare>();
            });
    }
}
