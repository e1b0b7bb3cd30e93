/*
 * Acts as the content hub: it attempts an interstitial, sends an analytics event, shows a one-time
 * tour, then shows one icon button per content type. Each button switches the engine to that
 * type's manager controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentOverview : Controller
{
    public ContentOverview()
    {

    }

    private void Start()
    {
        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SendAnalytics("ContentOverview", string.Empty);

        // The tour key is stored as soon as the tour is shown, so while tours are enabled it runs
        // only once per settings store.
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Content"))
        {
            Tour(_.TOUR_CONTENT);
            GetEngine().settings.Add("Tour_Content", true);
        }

        GetEngine().SetTitle(_.CONTENT.S);
        // The order of these calls sets the on-screen order of the content types.
        AddView<IconButtonView>().SetIcon(AppIcon.CATEGORIES).SetText(_.CATEGORY.S).OnClick(() => ChangeController<CategoryManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.IMAGES).SetText(_.IMAGE.S).OnClick(() => ChangeController<ImageManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.RULES).SetText(_.REGULATION.S).OnClick(() => ChangeController<RegulationManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.RULE.S).OnClick(() => ChangeController<RuleManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.LOCATIONS).SetText(_.LOCATION.S).OnClick(() => ChangeController<LocationManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.TOY.S).OnClick(() => ChangeController<ToolManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.POSITION.S).OnClick(() => ChangeController<PositionManager>());
        AddView<IconButtonView>().SetIcon(AppIcon.ACTIONS).SetText(_.ACTION.S).OnClick(() => ChangeController<ActionManager>());
    }
}
