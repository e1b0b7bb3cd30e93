/*
 * Builds the position list screen and the modals that create and edit positions. Start loads all
 * positions sorted by name, then follows the stored SortMethod setting. It either lists them flat
 * in name or description order, or groups them under collapsible category headers. It also adds
 * API, sort and add buttons to the action holder. AddNewPosition and EditPosition open forms whose
 * closures collect a category, an image, tool changes and action changes; Accept then writes the
 * position, applies those changes by position ID and refreshes the controller. SwitchSortMethod
 * advances the stored setting and refreshes the controller.
 */
using System.Text.RegularExpressions;

using AppSQL;

using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

public class PositionManager : Controller
{
    /// <summary>
    /// Set in Start and read for the limit count and as the collection new positions are added to.
    /// </summary>
    private Positions positions;

    void Start()
    {
        GetEngine().SendAnalytics("Positions", string.Empty);

        // Tour on first run
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Positions"))
        {
            Tour(_.TOUR_POSITIONS);
            // The key is stored after the tour has run, so later visits skip it even while
            // ShowTour stays on.
            GetEngine().settings.Add("Tour_Positions", true);
        }

        GetEngine().GetAdManager().TryInterstitial();

        GetEngine().SetTitle(_.CONTENT.S + " » " + _.POSITION.S);

        positions = new Positions(PositionSource.Positions).SortAsc(SortType.Name);

        // Create views for each item
        if (positions.Count > 0)
        {
            // The header shows the current sort mode; SORT_METHODS is indexed directly by the
            // stored integer setting.
            AddView<IconTextView>()
                .SetAlign(TextAnchor.MiddleCenter)
                .SetIcon(AppIcon.FILTER)
                .SetText((string)_.SORT_METHOD + _.SORT_METHODS[GetEngine().settings.SortMethod]);

            // Category mode re-sorts by category, so positions that share a category sit next to
            // each other. The loop below relies on that adjacency to open one header per run of
            // equal category IDs.
            if (GetEngine().settings.SortMethod == (int)SortType.Category)
            {
                positions.SortAsc(SortType.Category);

                // These two carry over between iterations: lastCategory tracks which category's
                // group is open, and positionList is the layout that group's items go into.
                AppSQL.Category lastCategory = null;
                VerticalLayoutView positionList = null;

                foreach (Position position in positions)
                {
                    // Declared inside the loop so each header's click closure captures its own
                    // group's layout, not whichever group is current later.
                    VerticalLayoutView listToUse = positionList;
                    var curPosition = position;

                    //So there are no categorys created that have no items in
                    if (lastCategory == null || lastCategory.ID != curPosition.Category.ID)
                    {
                        //Assign the category of the previous position in thelist
                        lastCategory = curPosition.Category;

                        // An empty category name shows the NONE text instead, and the icon is
                        // tinted with the category's color.
                        IconButtonView categoryToggle = AddView<IconButtonView>()
                            .SetText((curPosition.Category.Name == string.Empty) ? _.NONE : curPosition.Category.Name)
                            .SetIcon(_.Colorize(curPosition.Category.Color, AppIcon.CATEGORY));
                        positionList = AddView<VerticalLayoutView>().SetIndent(15);
                        listToUse = positionList;
                        categoryToggle.OnClick(() =>
                        {
                            listToUse.Toggle();
                        });
                        // Every group starts hidden, and clicking its header toggles only that
                        // group.
                        listToUse.Hide();
                    }

                    listToUse.AddView<ListItemView>()
                        .SetTitle(position.Name)
                        .SetDescription(position.Description)
                        .SetImage(position.Image)
                        .OnClick(() =>
                        {
                            EditPosition(curPosition);
                        })
                        .OnLongPress(() =>
                        {
                            AddModal<PositionContextModal>()
                                .SetContext(curPosition)
                                .OnEdit(() =>
                                {
                                    EditPosition(curPosition);
                                });
                        });
                }
            } else
            {
                // Description mode re-sorts; any other non-category mode keeps the name order from
                // the initial load.
                if (GetEngine().settings.SortMethod == (int)SortType.Description)
                {
                    positions.SortAsc(SortType.Description);
                }

                foreach (Position position in positions)
                {
                    var curPosition = position;
                    AddView<ListItemView>()
                        .SetImage(position.Image)
                        .SetTitle(position.Name)
                        .SetDescription(position.Description)
                        .OnClick(() =>
                        {
                            EditPosition(curPosition);
                        })
                        .OnLongPress(() =>
                        {
                            AddModal<PositionContextModal>()
                                .SetContext(curPosition)
                                .OnEdit(() =>
                                {
                                    EditPosition(curPosition);
                                });
                        });
                }
            }

            // The API button appears only when ApiEnabled is set, in both the populated and the
            // empty state. It switches to the API list controller with Position as its context
            // type.
            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>()
                    .SetIcon(AppIcon.BDSM_DB)
                    .OnClick(() =>
                    {
                        ChangeController<APIListController>().SetContext<AppSQL.Position>();
                    });
                GetEngine().GetActionHolder().AddView<FloatView>();
            }

            // The sort and add buttons go into the action holder only for a non-empty list. The
            // empty state puts its add button in the page content and offers no sort button.
            GetEngine().GetActionHolder().AddView<ActionButtonView>()
                .SetIcon(AppIcon.FILTER)
                .OnClick(() =>
                {
                    SwitchSortMethod();
                });
            GetEngine().GetActionHolder().AddView<FloatView>();

            GetEngine().GetActionHolder().AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(() =>
                {
                    AddNewPosition();
                });
        } else
        {
            AddView<TextView>().SetText(_.EMPTY(_.POSITION).S);
            AddView<TextView>().SetText(_.CREATE_REQUEST);
            AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(() =>
                {
                    AddNewPosition();
                });

            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>()
                    .SetIcon(AppIcon.BDSM_DB)
                    .OnClick(() =>
                    {
                        ChangeController<APIListController>().SetContext<AppSQL.Position>();
                    });
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
        }
    }

    public void AddNewPosition()
    {
        // A pro version skips the cap; otherwise creating is allowed only while the count is below
        // positionLimit. With a limit of 10, a count of 9 opens the form, while 10 opens the limit
        // modal.
        if (GetConfig().proVersion || positions.Count < GetEngine().GetConfig().positionLimit)
        {
            // Starts as an empty Image and is replaced by the chooser callback; Accept stores
            // whatever this holds then.
            AppSQL.Image selectedImage = new AppSQL.Image();

            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
            modal.AddView<IconTextView>()
                .SetIcon(AppIcon.POSITIONS)
                .SetText(_.CREATE(_.POSITION).S);

            InputView name = modal.AddView<InputView>()
                .SetDescription(_.NAME);

            TextareaView desc = modal.AddView<TextareaView>()
                .SetDescription(_.DESCRIPTION);

            // Option 0 stands for no category and is preselected; the real categories follow by
            // ID, in name order.
            DropdownView category = modal.AddView<DropdownView>();
            category.AddOption(0, _.NONE);
            category.SetValue(0);
            foreach (AppSQL.Category cat in new Categories(CategorySource.Categories).SortByName())
            {
                // Names without a colon are shown as top-level entries with a "▼ " prefix.
                if (!cat.Name.Contains(":"))
                {
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
                } else
                {
                    // The lazy pattern matches each segment up to and including a colon, and every
                    // match becomes four spaces. With the four-space prefix, "A:B" shows as eight
                    // spaces then "B", and "A:B:C" as twelve spaces then "C".
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + Regex.Replace(cat.Name, ".*?\\:", "    ")));
                }
            }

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

            // Handed to the tools chooser through SetDict and read only on Accept; a new position
            // starts with no linked tools.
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
                            .SetChosen(new List<Tool>())
                            .SetDict(toolsChanged);
                    }
                });

            // Actions follow the same pattern as tools, with a separate dictionary. Each
            // dictionary is applied on Accept only if it holds entries.
            Dictionary<AppSQL.Action, bool> actionsChanged = new Dictionary<AppSQL.Action, bool>();
            modal.AddView<IconButtonView>()
                .SetIcon(AppIcon.ACTIONS)
                .SetText(_.CHOOSE(_.ACTION).S)
                .OnClick(() =>
                {
                    // Checked on each click, so an empty action set shows an error notice instead
                    // of an empty chooser.
                    if (new Actions(ActionSource.Actions).Count == 0)
                    {
                        NotifyError(_.EMPTY(_.ACTION).S);
                    } else
                    {
                        AddModal<ActionsChooser>()
                            .SetTitle(_.CHOOSE(_.ACTION).S)
                            .SetAll(new Actions(ActionSource.Actions))
                            .SetChosen(new List<AppSQL.Action>())
                            .SetDict(actionsChanged);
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
                    // Only the length is checked here; unlike the location form, there is no
                    // duplicate-name scan.
                    if (name.GetValue().Length < 3)
                    {
                        NotifyError(_.TOO_SHORT(_.NAME));
                    } else
                    {
                        Position newPosition = new Position();
                        // A category is set only for a non-zero choice; otherwise the new Position
                        // keeps whatever Category its constructor gives.
                        if (category.GetValue() != 0)
                        {
                            newPosition.Category = new AppSQL.Category(category.GetValue());
                        }
                        newPosition.Name = name.GetValue();
                        newPosition.Description = desc.GetValue();
                        newPosition.Image = selectedImage;
                        // Add runs before the tool and action updates, which read newPosition.ID
                        // afterwards.
                        positions.Add(newPosition);

                        //Update tools list
                        if (toolsChanged.Count > 0)
                        {
                            new Tools(ToolSource.Positions, newPosition.ID, false).Update(toolsChanged);
                        }
                        if (actionsChanged.Count > 0)
                        {
                            new Actions(ActionSource.Positions, newPosition.ID, false).Update(actionsChanged);
                        }

                        modal.Close();
                        GetEngine().SendAnalytics("NewPosition", newPosition.Name);
                        // The list is not patched in place; the controller refresh is what shows
                        // the new item.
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
                .SetText(_.YOU_HAVE_REACHED_LIMIT(_.POSITION, positions.Count, GetEngine().GetConfig().positionLimit));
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

    private void EditPosition(Position position)
    {
        // Null means keep the current image; Accept replaces the image only when a pick set this.
        AppSQL.Image newImage = null;

        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>()
			.SetIcon(AppIcon.EDIT)
            .SetText(_.EDIT(_.POSITION));

        InputView name = modal.AddView<InputView>()
            .SetDescription(_.NAME)
            .SetValue(position.RawName);

        // RawName and RawDescription prefill the fields, while the list shows Name and
        // Description.
        TextareaView desc = modal.AddView<TextareaView>()
            .SetDescription(_.DESCRIPTION)
            .SetValue(position.RawDescription);

        // Builds the same option list as the create form but without preselecting 0.
        DropdownView category = modal.AddView<DropdownView>();
        category.AddOption(0, _.NONE);
        foreach (AppSQL.Category cat in new Categories(CategorySource.Categories).SortByName())
        {
            if (!cat.Name.Contains(":"))
            {
                category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
            } else
            {
                category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + Regex.Replace(cat.Name, ".*?\\:", "    ")));
            }
        }
        // Selected only after every option has been added, using the ID of the position's current
        // Category.
        category.SetValue(position.Category.ID);

        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>()
            .SetText(position.Image.Name)
            .SetSprite(position.Image.GetSmallImage());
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
                        .SetChosen(new Tools(ToolSource.Positions, position.ID, true))
                        .SetDict(toolsChanged);
                }
            });

        Dictionary<AppSQL.Action, bool> actionsChanged = new Dictionary<AppSQL.Action, bool>();
        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.ACTIONS)
            .SetText(_.CHOOSE(_.ACTION).S)
            .OnClick(() =>
            {
                if (new Actions(ActionSource.Actions).Count == 0)
                {
                    NotifyError(_.EMPTY(_.ACTION).S);
                } else
                {
                    AddModal<ActionsChooser>()
                        .SetTitle(_.CHOOSE(_.ACTION).S)
                        .SetAll(new Actions(ActionSource.Actions))
                        .SetChosen(new Actions(ActionSource.Positions, position.ID, true))
                        .SetDict(actionsChanged);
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
                } else
                {
                    // Choosing option 0 replaces the category with a fresh default Category object
                    // instead of keeping the old one, so clearing the category takes effect on
                    // save.
                    if (category.GetValue() != 0)
                    {
                        position.Category = new AppSQL.Category(category.GetValue());
                    } else
                    {
                        position.Category = new AppSQL.Category();
                    }
                    // The edits are assigned directly onto the Position object held in the
                    // positions field.
                    position.Name = name.GetValue();
                    position.Description = desc.GetValue();
                    if (newImage != null)
                    {
                        position.Image = newImage;
                    }

                    //Update tools list
                    if (toolsChanged.Count > 0)
                    {
                        new Tools(ToolSource.Positions, position.ID, false).Update(toolsChanged);
                    }
                    if (actionsChanged.Count > 0)
                    {
                        new Actions(ActionSource.Positions, position.ID, false).Update(actionsChanged);
                    }

                    modal.Close();
                    GetEngine().RefreshController();
                }
            });
    }

    private void SwitchSortMethod()
    {
        // Advances the stored sort index by one and wraps to 0 once it reaches the number of
        // SortType names; with three names the sequence is 0, 1, 2, 0. The header text and the
        // sorting in Start read this same index.
        GetEngine().settings.SortMethod = (GetEngine().settings.SortMethod + 1 >= System.Enum.GetNames(typeof(SortType)).Length) ? 0 : GetEngine().settings.SortMethod + 1;
        // This calls the controller's own RefreshController, not the engine's as the Accept
        // handlers do.
        RefreshController();
    }
}
