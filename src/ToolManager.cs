/*
 * Lists the user's tools and lets them be added and edited through modal forms. Depending on
 * settings.SortMethod, the list is grouped under collapsible category headers or shown flat,
 * sorted by name or description. AddNewTool and EditTool build the same form. Location and
 * position choices are collected into dictionaries by chooser modals and written only when Accept
 * is pressed. After that, RefreshController rebuilds the screen. In the free version, new tools
 * are capped at the configured toolLimit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using AppSQL;

public class ToolManager : Controller
{
    /// <summary>
    /// Filled in Start and then used by AddNewTool for its count check and to add the new tool, so
    /// AddNewTool relies on Start having run.
    /// </summary>
    private Tools tools;

    void Start()
    {
        GetEngine().SendAnalytics("Toys", String.Empty);

        // Add tour for new users
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Toy"))
        {
            Tour(_.TOUR_TOYS);
            GetEngine().settings.Add("Tour_Toy", true);
        }

        GetEngine().GetAdManager().TryInterstitial();
        // Set title
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.TOY.S);

        // Get all tools sorted by name
        tools = new Tools(ToolSource.Tools).SortAsc(SortType.Name);

        // Check if there are any Tools
        if (tools.Count > 0)
        {
            // SortMethod is used as an index into SORT_METHODS, so the label list must have an
            // entry for every sort value.
            AddView<IconTextView>().SetAlign(TextAnchor.MiddleCenter).SetIcon(AppIcon.FILTER).SetText(_.SORT_METHOD + _.SORT_METHODS[GetEngine().settings.SortMethod]);
            if (GetEngine().settings.SortMethod == (int)SortType.Category)
            {
                // Grouping relies on tools with the same category ID being adjacent after this
                // sort. A header starts whenever the ID changes, so categories A, A, B give two
                // headers holding two tools and one tool.
                tools.SortAsc(SortType.Category);
                Category lastCategory = null;
                VerticalLayoutView hideContainer = null;

                foreach (Tool tool in tools)
                {
                    // Per-iteration copies are captured by the lambdas. Without them, every header
                    // would toggle whatever hideContainer last pointed to.
                    VerticalLayoutView last = hideContainer;
                    Tool _tool = tool;
                    if (lastCategory == null || lastCategory.ID != _tool.Category.ID)
                    {
                        lastCategory = _tool.Category;
                        // A category with an empty name is labelled with the "none" text.
                        IconButtonView b = AddView<IconButtonView>().SetText(_tool.Category.Name == string.Empty ? _.NONE : _tool.Category.Name).SetIcon(_.Colorize(_tool.Category.Color, AppIcon.CATEGORY));

                        // Each group is an indented container, hidden at first and toggled by its
                        // header button.
                        hideContainer = AddView<VerticalLayoutView>().SetIndent(15);
                        last = hideContainer;

                        b.OnClick(() => { last.Toggle(); });
                        last.Hide();
                    }

                    last.AddView<ListItemView>().SetTitle(tool.Name).SetDescription(tool.Description).SetImage(tool.Image).OnClick(() =>
                    {
                        EditTool(_tool);
                    }).OnLongPress(() =>
                    {
                        AddModal<ToolContextModal>().SetContext(_tool).OnEdit(() =>
                        {
                            EditTool(_tool);
                        });
                    });
                }
            }
            else
            {
                // In Name mode no further sort is needed, because the list is already
                // name-ordered.
                if (GetEngine().settings.SortMethod == (int)SortType.Description)
                {
                    tools.SortAsc(SortType.Description);
                }

                foreach (Tool tool in tools)
                {
                    var curTool = tool;
                    AddView<ListItemView>().SetImage(tool.Image).SetTitle(tool.Name).SetDescription(tool.Description).OnClick(() =>
                    {
                        EditTool(curTool);
                    }).OnLongPress(() =>
                    {
                        AddModal<ToolContextModal>().SetContext(curTool).OnEdit(() =>
                        {
                            EditTool(curTool);
                        });
                    });
                }
            }

            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() =>
                {
                    ChangeController<APIListController>().SetContext<Tool>();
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
                AddNewTool();
            });
        }
        else
        {
            // Empty state: a hint and an add button in the list itself, instead of in the action
            // holder.
            AddView<TextView>().SetText(_.EMPTY(_.TOY).S);
            AddView<TextView>().SetText(_.CREATE_REQUEST);
            AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() =>
            {
                AddNewTool();
            });
            if (GetEngine().settings.ApiEnabled)
            {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() =>
                {
                    ChangeController<APIListController>().SetContext<Tool>();
                });
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
        }
    }

    // Add a new Tool
    public void AddNewTool()
    {
       // Show creation dialog if tool limit is not reached
       if (GetConfig().proVersion || tools.Count < GetEngine().GetConfig().toolLimit)
       {
            // A fresh Image is kept as the tool's image if the user never picks one.
            AppSQL.Image selectedImage = new AppSQL.Image();

            var modal = GetEngine().GetModalHolder().AddView<ModalView>();
            modal.AddView<IconTextView>().SetIcon(AppIcon.TOOLS).SetText(_.CREATE(_.TOY).S);
            InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
            TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION);

            DropdownView category = modal.AddView<DropdownView>();
            // Option 0 stands for no category; on Accept it leaves the new tool's Category unset.
            category.AddOption(0, _.NONE);
            category.SetValue(0);
            foreach (Category cat in new Categories(CategorySource.Categories).SortByName())
            {
                // Names without a colon are shown as top-level entries with a marker. In other
                // names, each part up to a colon becomes four spaces, so "A:B" shows as eight
                // spaces plus "B" and "A:B:C" as twelve spaces plus "C".
                if (!cat.Name.Contains(":"))
                {
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
                }
                else
                {
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + System.Text.RegularExpressions.Regex.Replace(cat.Name, ".*?\\:", "    ")));
                }
            }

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

            // Filled by the chooser through SetDict and written only if it has entries; a new tool
            // starts with nothing chosen.
            Dictionary<Location, bool> locationsChanged = new Dictionary<Location, bool>();
            modal.AddView<IconButtonView>().SetIcon(AppIcon.LOCATIONS).SetText(_.CHOOSE(_.LOCATION).S).OnClick(() =>
            {
                if (new Locations(LocationSource.Locations).Count == 0)
                {
                    NotifyError(_.EMPTY(_.LOCATION).S);
                }
                else
                {
                    var mod = AddModal<LocationsChooser>();
                    mod.SetTitle(_.CHOOSE(_.LOCATION).S).SetAll(new Locations(LocationSource.Locations)).SetChosen(new List<Location>()).SetDict(locationsChanged);
                }
            });

            Dictionary<Position, bool> positionsChanged = new Dictionary<Position, bool>();
            modal.AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.CHOOSE(_.POSITION).S).OnClick(() =>
            {
                if (new Positions(PositionSource.Positions).Count == 0)
                {
                    NotifyError(_.EMPTY(_.POSITION).S);
                }
                else
                {
                    var mod = AddModal<PositionsChooser>();
                    mod.SetTitle(_.CHOOSE(_.POSITION).S).SetAll(new Positions(PositionSource.Positions)).SetChosen(new List<Position>()).SetDict(positionsChanged);
                }
            });

            modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() =>
            {
                modal.Close();
            }).OnClickRightButton(() =>
            {
                // Names shorter than 3 characters show an error and keep the form open.
                if (name.GetValue().Length < 3)
                {
                    NotifyError(_.TOO_SHORT(_.NAME));
                }
                else
                {
                    Tool tool = new Tool();
                    if (category.GetValue() != 0)
                    {
                        tool.Category = new Category(category.GetValue());
                    }
                    tool.Name = name.GetValue();
                    tool.Description = desc.GetValue();
                    tool.Image = selectedImage;
                    // Location and position links are written after the tool is added, using
                    // tool.ID.
                    tools.Add(tool);

                    if (locationsChanged.Count > 0)
                    {
                        new Locations(LocationSource.Tools, tool.ID, false).Update(locationsChanged);
                    }
                    if (positionsChanged.Count > 0)
                    {
                        new Positions(PositionSource.Tools, tool.ID, false).Update(positionsChanged);
                    }

                    modal.Close();
                    GetEngine().SendAnalytics("NewTool", tool.Name);
                    // Rebuilds the screen so the new tool appears in the current sort mode.
                    GetEngine().RefreshController();
                }
            });
        }
        else
        {
            var limitModal = AddModal<ModalView>();
            limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
            // Shows the current count against the limit, with a premium purchase option.
            limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.TOY, tools.Count, GetEngine().GetConfig().toolLimit));
            limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM)
                .OnClickLeftButton(() => { limitModal.Close(); })
                .OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
        }
    }

    /// <summary>
    /// Opens the edit form, prefilled from RawName and RawDescription. newImage stays null unless a
    /// new image is picked, and then the existing image is kept.
    /// </summary>
    private void EditTool(Tool tool)
    {
        AppSQL.Image newImage = null;

        var modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(_.TOY));
        InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(tool.RawName);
        TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(tool.RawDescription);

        DropdownView category = modal.AddView<DropdownView>();
        category.AddOption(0, _.NONE);
        foreach (Category cat in new Categories(CategorySource.Categories).SortByName())
        {
            if (!cat.Name.Contains(":"))
            {
                category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
            }
            else
            {
                category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + System.Text.RegularExpressions.Regex.Replace(cat.Name, ".*?\\:", "    ")));
            }
        }
        category.SetValue(tool.Category.ID);

        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(tool.Image.Name).SetSprite(tool.Image.GetSmallImage());
        spriteBtn.OnClick(() =>
        {
            AddModal<SpriteChooserModal>().OnImageSelected((AppSQL.Image img) =>
            {
                spriteBtn.SetSprite(img.GetSmallImage());
                spriteBtn.SetText(img.Name);
                newImage = img;
            });
        });

        Dictionary<Location, bool> locationsChanged = new Dictionary<Location, bool>();
        modal.AddView<IconButtonView>().SetIcon(AppIcon.LOCATIONS).SetText(_.CHOOSE(_.LOCATION).S).OnClick(() =>
        {
            if (new Locations(LocationSource.Locations).Count == 0)
            {
                NotifyError(_.EMPTY(_.LOCATION).S);
            }
            else
            {
                var mod = AddModal<LocationsChooser>();
                // Unlike the add form, the chooser starts with the tool's existing locations
                // marked.
                mod.SetTitle(_.CHOOSE(_.LOCATION).S).SetAll(new Locations(LocationSource.Locations)).SetChosen(new Locations(LocationSource.Tools, tool.ID, true)).SetDict(locationsChanged);
            }
        });

        Dictionary<Position, bool> positionsChanged = new Dictionary<Position, bool>();
        modal.AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.CHOOSE(_.POSITION).S).OnClick(() =>
        {
            if (new Positions(PositionSource.Positions).Count == 0)
            {
                NotifyError(_.EMPTY(_.POSITION).S);
            }
            else
            {
                var mod = AddModal<PositionsChooser>();
                // Positions are sorted by name and then by category before being offered.
                mod.SetTitle(_.CHOOSE(_.POSITION).S).SetAll(new Positions(PositionSource.Positions).SortAsc(SortType.Name).SortAsc(SortType.Category)).SetChosen(new Positions(PositionSource.Tools, tool.ID, true)).SetDict(positionsChanged);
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
                        // Unlike AddNewTool, choosing option 0 here replaces the category with a
                        // new empty Category, clearing any previous one.
                        if (category.GetValue() != 0)
                        {
                            tool.Category = new Category(category.GetValue());
                        }
                        else
                        {
                            tool.Category = new Category();
                        }
                        tool.Name = name.GetValue();
                        tool.Description = desc.GetValue();

                        if (newImage != null)
                        {
                            tool.Image = newImage;
                        }

                        // Only changed entries are written; untouched choosers leave the links as
                        // they were.
                        if (locationsChanged.Count > 0)
                        {
                            new Locations(LocationSource.Tools, tool.ID, false).Update(locationsChanged);
                        }
                        if (positionsChanged.Count > 0)
                        {
                            new Positions(PositionSource.Tools, tool.ID, false).Update(positionsChanged);
                        }

                        modal.Close();
                        GetEngine().RefreshController();
                    }
                });
    }

    // Sort Method
    private void SwitchSortMethod()
    {
        // Moves to the next sort index and wraps to 0 at the SortType name count; with three sort
        // types, 2 goes to 0. This assumes the enum values run 0 to count-1.
        GetEngine().settings.SortMethod = GetEngine().settings.SortMethod + 1 >= Enum.GetNames(typeof(SortType)).Length ? 0 : GetEngine().settings.SortMethod + 1;
        RefreshController();
    }
}
