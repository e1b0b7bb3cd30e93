using UnityEngine;

using AppSQL;

/// <summary>
/// First step of a new session: lists the saved locations. Picking one stores it in
/// TempData.location and goes on to PlanRules. Without any location there is nothing to start,
/// only a way to the location content.
/// </summary>
public class SelectLocation : Controller
{
    private Locations locations;

    private void Start()
    {
        GetEngine().SendAnalytics("SelectLocation", string.Empty);

        // Tour on first run
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_SelectLocation"))
        {
            Tour(_.TOUR_SELECT_LOCATION);
            GetEngine().settings.Add("Tour_SelectLocation", true);
        }

        GetEngine().SetTitle(_.START_NEW(_.SESSION) + " » " + _.CHOOSE(_.LOCATION));

        locations = new Locations(LocationSource.Locations).SortByName();

        if (locations.Count > 0)
        {
            AddView<IconTextView>().SetIcon(AppIcon.LOCATIONS).SetText(_.CHOOSE(_.LOCATION));
            foreach (Location location in locations)
            {
                // Each row's closure keeps its own location.
                Location curLocation = location;
                AddView<ListItemView>()
                    .SetImage(location.Image)
                    .SetTitle(location.Name)
                    .SetDescription(location.Description)
                    .OnClick(() =>
                    {
                        GetEngine().SendAnalytics("SessionLocation", curLocation.RawName);
                        TempData.location = curLocation;
                        ChangeController<PlanRules>();
                    });
            }
        }
        else
        {
            // Empty state: a session needs a location, so only the way to create one is offered.
            AddView<TextView>().SetText(_.EMPTY(_.LOCATION).S);
            AddView<TextView>().SetText(_.ADD_ONE);
            AddView<IconButtonView>().SetIcon(AppIcon.LOCATIONS).SetText(_.GOTO(_.LOCATION.L).S).OnClick(() =>
            {
                ChangeController<LocationManager>();
            });
        }
    }
}
