/*
 * Builds the location list screen and the modals that create and edit locations. Start loads all
 * locations sorted by name into the locations field. It then shows one list item per location plus
 * an add button, or an empty notice with an add button when there are none. AddNewLocation and
 * EditLocation each open a form whose closures hold local state (the chosen image and the tool
 * changes) until Accept is pressed. Accept then validates the name against the locations field,
 * writes the location, applies the tool changes by location ID and refreshes the controller. Start
 * must have set the locations field before either form or either name check runs.
 */
using UnityEngine;

using System.Collections.Generic;

using AppSQL;

public class LocationManager : Controller
{
    /// <summary>
    /// Set once in Start and used for the limit count, the duplicate-name scans and as the
    /// collection new locations are added to.
    /// </summary>
    private Locations locations;

    void Start()
    {
        GetEngine().SendAnalytics("Locations", string.Empty);

        // Tour on first run
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Locations"))
        {
            Tour(_.TOUR_LOCATIONS);
            // The key is stored after the tour has run, so later visits skip it even while
            // ShowTour stays on.
            GetEngine().settings.Add("Tour_Locations", true);
        }

        GetEngine().GetAdManager().TryInterstitial();

        GetEngine().SetTitle(_.CONTENT.S + " » " + _.LOCATION.S);

        locations = new Locations(LocationSource.Locations).SortByName();

        // Create views for each item
        if (locations.Count > 0)
        {
            foreach (var location in locations)
            {
                // Copied into a local so each click and long-press closure works on this
                // iteration's location.
                var curLocation = location;
                AddView<ListItemView>()
                    .SetImage(location.Image)
                    .SetTitle(location.Name)
                    .SetDescription(location.Description)
                    .OnClick(() =>
                    {
                        EditLocation(curLocation);
                    })
                    .OnLongPress(() =>
                    {
                        // A long press opens a context modal for this location, and its edit
                        // action reuses the same form as a plain click.
                        AddModal<LocationContextModal>()
                            .SetContext(curLocation)
                            .OnEdit(() =>
                            {
                                EditLocation(curLocation);
                            });
                    });
            }

            // The floating add button goes in the engine's action holder only when the list is
            // non-empty. The empty state instead places its add button in the page content, below
            // the two notice texts.
            GetEngine().GetActionHolder().AddView<FloatView>();
            GetEngine().GetActionHolder().AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(AddNewLocation);
        }
        else
        {
            AddView<TextView>().SetText(_.EMPTY(_.LOCATION));
            AddView<TextView>().SetText(_.CREATE_REQUEST);
            AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(AddNewLocation);
        }
    }

    public void AddNewLocation()
    {
        // A pro version skips the cap; otherwise creating is allowed only while the count is below
        // locationLimit. With a limit of 5 and 5 locations, 5 < 5 fails and the limit modal opens
        // instead, reporting 5 against 5.
        if (GetConfig().proVersion || locations.Count < GetEngine().GetConfig().locationLimit)
        {
            // Starts as an empty Image and is replaced inside the chooser callback. Accept reads
            // whatever this variable holds at that moment, so a location saved without a pick gets
            // this empty Image.
            AppSQL.Image selectedImage = new AppSQL.Image();

            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
            modal.AddView<IconTextView>()
                .SetIcon(AppIcon.LOCATIONS)
                .SetText(_.CREATE(_.LOCATION));

            InputView name = modal.AddView<InputView>()
                .SetDescription(_.NAME);

            TextareaView desc = modal.AddView<TextareaView>()
                .SetDescription(_.DESCRIPTION);

            SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>()
                .SetText(_.NOTHING_CHOSEN(_.IMAGE));
            spriteBtn.OnClick(() =>
            {
                AddModal<SpriteChooserModal>()
                    .OnImageSelected(img =>
                    {
                        spriteBtn.SetSprite(img.GetSmallImage());
                        spriteBtn.SetText(img.Name);
                        selectedImage = img;
                    });
            });

            // Handed to the tools chooser through SetDict and read only on Accept. A new location
            // has no linked tools yet, hence the empty list passed to SetChosen.
            Dictionary<Tool, bool> toolsChanged = new Dictionary<Tool, bool>();
            modal.AddView<IconButtonView>()
                .SetIcon(AppIcon.TOOLS)
                .SetText(_.CHOOSE(_.TOY).S)
                .OnClick(() =>
                {
                    // Checked on each click, so the chooser is never opened over an empty tool
                    // set; an error notice is shown instead.
                    if (new Tools(ToolSource.Tools).Count == 0)
                    {
                        NotifyError(_.EMPTY(_.TOY).S);
                    } else
                    {
                        AddModal<ToolsChooser>()
                            .SetTitle(_.CHOOSE(_.TOY).S)
                            .SetAll(new Tools(ToolSource.Tools))
                            .SetChosen(new List<Tool>())
                            .SetDict(toolsChanged);
                    }
                });

            modal.AddView<SplitButtonView>()
                .SetLeftText(_.CANCEL)
                .SetRightText(_.ACCEPT)
                .OnClickLeftButton(() =>
                {
                    modal.Close();
                })
                .OnClickRightButton(() =>
                {
                    // Names shorter than three characters are rejected first, so "ab" fails here
                    // and never reaches the duplicate scan.
                    if (name.GetValue().Length < 3)
                    {
                        NotifyError(_.TOO_SHORT(_.NAME));
                    } else if (!NameAddValid(name.GetValue()))
                    {
                        NotifyError(_.EXISTS_ALREADY(_.NAME, name.GetValue()));
                    } else
                    {
                        Location newLocation = new Location
                        {
                            Name = name.GetValue(),
                            Description = desc.GetValue(),
                            Image = selectedImage
                        };
                        // Add runs before the tool update, which reads newLocation.ID afterwards.
                        locations.Add(newLocation);

                        //Update tools list
                        if (toolsChanged.Count > 0)
                        {
                            // Skipped when the chooser was never opened or recorded nothing, so no
                            // tools query is built in that case.
                            new Tools(ToolSource.Locations, newLocation.ID, false).Update(toolsChanged);
                        }

                        modal.Close();
                        GetEngine().SendAnalytics("NewLocation", newLocation.Name);
                        GetEngine().RefreshController();
                    }
                });
        } else
        {
            ModalView limitModal = AddModal<ModalView>();
            limitModal.AddView<IconTextView>()
                .SetIcon(AppIcon.LIMIT_REACHED)
                .SetText(_.LIMIT_REACHED);
            limitModal.AddView<DynamicTextView>()
                .SetText(_.YOU_HAVE_REACHED_LIMIT(_.LOCATION, locations.Count, GetEngine().GetConfig().locationLimit));
            limitModal.AddView<SplitButtonView>()
                .SetLeftText(_.BACK)
                .SetRightText(_.GET_PREMIUM)
                .OnClickLeftButton(() =>
                {
                    limitModal.Close();
                })
                .OnClickRightButton(() =>
                {
                    GetEngine().GetAppLimits().BuyPremium();
                });
        }
    }

    private void EditLocation(Location location)
    {
        // Null means keep the current image: only a pick in the chooser sets it, and Accept
        // applies it only when it is non-null.
        AppSQL.Image newImage = null;

        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>()
			.SetIcon(AppIcon.EDIT)
            .SetText(_.EDIT(_.LOCATION));

        InputView name = modal.AddView<InputView>()
            .SetDescription(_.NAME)
            .SetValue(location.RawName);

        TextareaView desc = modal.AddView<TextareaView>()
            .SetDescription(_.DESCRIPTION)
            .SetValue(location.RawDescription);

        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>()
            .SetText(location.Image.Name)
            .SetSprite(location.Image.GetSmallImage());
        spriteBtn.OnClick(() =>
        {
            AddModal<SpriteChooserModal>()
                .OnImageSelected(img =>
                {
                    spriteBtn.SetSprite(img.GetSmallImage());
                    spriteBtn.SetText(img.Name);
                    newImage = img;
                });
        });

        Dictionary<Tool, bool> toolsChanged = new Dictionary<Tool, bool>();
        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.TOOLS)
            .SetText(_.CHOOSE(_.TOY).S)
            .OnClick(() =>
            {
                if (new Tools(ToolSource.Tools).Count == 0)
                {
                    NotifyError(_.EMPTY(_.TOY).S);
                } else
                {
                    AddModal<ToolsChooser>()
                        .SetTitle(_.CHOOSE(_.TOY).S)
                        .SetAll(new Tools(ToolSource.Tools))
                        .SetChosen(new Tools(ToolSource.Locations, location.ID, true))
                        .SetDict(toolsChanged);
                }
            });

        modal.AddView<SplitButtonView>()
            .SetLeftText(_.CANCEL)
            .SetRightText(_.ACCEPT)
            .OnClickLeftButton(() =>
            {
                modal.Close();
            })
            .OnClickRightButton(() =>
            {
                if (name.GetValue().Length < 3)
                {
                    NotifyError(_.TOO_SHORT(_.NAME));
                } else if (!NameEditValid(name.GetValue(), location))
                {
                    NotifyError(_.EXISTS_ALREADY(_.NAME, name.GetValue()));
                } else
                {
                    // The edits are assigned directly onto the Location object held in the
                    // locations field, and only after both checks pass.
                    location.Name = name.GetValue();
                    location.Description = desc.GetValue();
                    if (newImage != null)
                    {
                        location.Image = newImage;
                    }

                    //Update tools list
                    if (toolsChanged.Count > 0)
                    {
                        new Tools(ToolSource.Locations, location.ID, false).Update(toolsChanged);
                    }

                    modal.Close();
                    GetEngine().RefreshController();
                }
            });
    }

    private bool NameAddValid(string name)
    {
        // Exact, case-sensitive comparison of each existing Name with the typed text, so an
        // existing "Park" does not block "park".
        foreach (AppSQL.Location location in locations)
        {
            if (location.Name.Equals(name))
                return false;
        }

        return true;
    }

    private bool NameEditValid(string name, Location current)
    {
        foreach (AppSQL.Location location in locations)
        {
            // Same scan as NameAddValid, but it skips the location being edited. Saving "Park"
            // unchanged on the Park location succeeds, while taking another location's name fails.
            if (location.Name.Equals(name) && current != location)
                return false;
        }

        return true;
    }
}
