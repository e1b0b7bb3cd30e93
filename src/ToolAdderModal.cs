/*
 * Builds a form for creating a tool, prefilled from the setters, with a category dropdown, the
 * supplied image, and location and position pickers. Start loads the existing tools and shows the
 * form only for the pro version or below the tool limit. Otherwise it shows a limit notice with a
 * premium purchase button. Accept checks the name, saves the image and the tool, then applies the
 * location and position choices keyed on the new tool's ID before firing the confirm listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AppSQL;
using System.Text.RegularExpressions;

public class ToolAdderModal : ModalView
{
    /// <summary>
    /// Loaded in Start. Both the limit checks and the final Add use this collection.
    /// </summary>
    Tools tools;
    /// <summary>
    /// Defaults to 0, the key of the "None" option that the dropdown always receives first.
    /// </summary>
    int toolCategory;
    string toolName = string.Empty;
    string toolDescription = string.Empty;
    /// <summary>
    /// Set through SetTextureImage before Start. It becomes the tool's image, wrapped in
    /// AppSQL.Image.
    /// </summary>
    TextureImage theImage;
    UnityEvent confirmEvent = new UnityEvent();

    private void Start()
    {
        tools = new Tools(ToolSource.Tools);
        if (GetConfig().proVersion || tools.Count < GetConfig().toolLimit)
        {
            AddNewTool();
        }
        else
        {
            AddView<IconTextView>()
                .SetIcon(AppIcon.LIMIT_REACHED).SetText(Language.LIMIT_REACHED);
            AddView<DynamicTextView>()
                .SetText(Language.YOU_HAVE_REACHED_LIMIT(Language.TOY,
                        tools.Count, GetEngine().GetConfig().toolLimit));
            AddView<SplitButtonView>().SetLeftText(Language.BACK).SetRightText(Language.GET_PREMIUM).OnClickLeftButton(delegate ()
            {
                Close();
            }).OnClickRightButton(delegate ()
            {
                GetEngine().GetAppLimits().BuyPremium();
            });
        }
    }

    /// <summary>
    /// Checks the limit again, so a call from outside Start opens a nested limit modal instead of
    /// the form when the limit is reached.
    /// </summary>
    public void AddNewTool()
    {
        // The image object is built when the form is built, but it is stored only when Accept
        // succeeds.
        AppSQL.Image downloadedImage = new AppSQL.Image(theImage);

        if (GetConfig().proVersion || tools.Count < GetConfig().toolLimit)
        {
            AddView<IconTextView>()
                .SetIcon(AppIcon.TOOLS).SetText(Language.CREATE(Language.TOY));

            InputView name = AddView<InputView>().SetDescription(Language.NAME).SetValue(toolName);
            TextareaView desc = AddView<TextareaView>().SetDescription(Language.DESCRIPTION).SetValue(toolDescription);

            DropdownView category = AddView<DropdownView>();
            category.AddOption(0, Language.NONE);
            foreach (Category c in new Categories(CategorySource.Categories).SortByName())
            {
                // Names without a colon are top-level and get a marker. In names with a colon,
                // each prefix ending in a colon becomes four spaces: "Garden:Hand" shows as eight
                // spaces then "Hand", and "A:B:C" as twelve spaces then "C".
                if (!c.Name.Contains(":"))
                {
                    category.AddOption(c.ID, Language.Colorize(c.Color, "▼ " + c.Name));
                }
                else
                {
                    category.AddOption(c.ID, Language.Colorize(c.Color, "    " + Regex.Replace(c.Name, ".*?\\:", "    ")));

                }
            }
            // The preset category must match an added key. 0 always matches "None".
            category.SetValue(toolCategory);

            AddView<SpriteButtonView>()
                .SetText(Language.DOWNLOADED_IMAGE).SetSprite(downloadedImage.GetSmallImage());

            // Shared with the chooser, which writes each toggle change into it. The choices
            // survive reopening the chooser and are applied only on Accept.
            Dictionary<Location, bool> locationsChanged = new Dictionary<Location, bool>();
            AddView<IconButtonView>()
                .SetIcon(AppIcon.LOCATIONS).SetText(Language.CHOOSE(Language.LOCATION).S).OnClick(delegate ()
                {
                    if (new Locations(LocationSource.Locations).Count == 0)
                    {
                        NotifyError(Language.EMPTY(Language.LOCATION).S);
                    }
                    else
                    {
                        LocationsChooser locations = AddModal<LocationsChooser>();
                        // Nothing starts chosen, so the rows show only what has been recorded in
                        // the shared dictionary.
                        locations.SetTitle(Language.CHOOSE(Language.LOCATION).S)
                        .SetAll(new Locations(LocationSource.Locations)).SetChosen(new List<Location>()).SetDict(locationsChanged);
                    }
                });

            Dictionary<Position, bool> positionsChanged = new Dictionary<Position, bool>();
            AddView<IconButtonView>()
                .SetIcon(AppIcon.POSITIONS).SetText(Language.CHOOSE(Language.POSITION).S).OnClick(delegate ()
                {
                    if (new Positions(PositionSource.Positions).Count == 0)
                    {
                        NotifyError(Language.EMPTY(Language.POSITION).S);
                    }
                    else
                    {
                        PositionsChooser positions = AddModal<PositionsChooser>();
                        positions.SetTitle(Language.CHOOSE(Language.POSITION).S)
                        .SetAll(new Positions(PositionSource.Positions)).SetChosen(new List<Position>()).SetDict(positionsChanged);
                    }
                });

            AddView<SplitButtonView>().SetLeftText(Language.CANCEL).SetRightText(Language.ACCEPT).OnClickLeftButton(delegate ()
            {
                Close();
            }).OnClickRightButton(delegate ()
            {
                // Names shorter than three characters are rejected, and the form stays open.
                if (name.GetValue().Length < 3)
                {
                    NotifyError(Language.TOO_SHORT(Language.NAME));
                    return;
                }

                Tool tool = new Tool();
                // Key 0 means no category, so the tool's category is left unset.
                if (category.GetValue() != 0)
                {
                    tool.Category = new Category(category.GetValue());
                }
                tool.Name = name.GetValue();
                tool.Description = desc.GetValue();
                new Images().Add(downloadedImage);
                tool.Image = downloadedImage;
                tools.Add(tool);

                // Link updates come after tools.Add and use tool.ID. They are skipped when the
                // user made no changes.
                if (locationsChanged.Count > 0)
                    new Locations(LocationSource.Tools, tool.ID, false).Update(locationsChanged);
                if (positionsChanged.Count > 0)
                    new Positions(PositionSource.Tools, tool.ID, false).Update(positionsChanged);

                NotifyRegular(Language.ADDED(Language.TOY));
                GetEngine().SendAnalytics("NewTool", tool.Name);
                confirmEvent.Invoke();
                Close();
            });
        }
        else
        {
            // The notice opens as a separate modal above this one, and Back closes only that
            // notice.
            ModalView limitModal = AddModal<ModalView>();
            limitModal.AddView<IconTextView>()
                .SetIcon(AppIcon.LIMIT_REACHED).SetText(Language.LIMIT_REACHED);
            limitModal.AddView<DynamicTextView>()
                .SetText(Language.YOU_HAVE_REACHED_LIMIT(Language.TOY,
                        tools.Count, GetEngine().GetConfig().toolLimit));
            limitModal.AddView<SplitButtonView>().SetLeftText(Language.BACK)
            .SetRightText(Language.GET_PREMIUM).OnClickLeftButton(delegate ()
            {
                limitModal.Close();
            }).OnClickRightButton(delegate ()
            {
                GetEngine().GetAppLimits().BuyPremium();
            });
        }
    }

    /// <summary>
    /// The setters must run before Start, because AddNewTool reads these fields when it builds the
    /// form.
    /// </summary>
    public ToolAdderModal SetName(string name)
    {
        toolName = name;
        return this;
    }

    public ToolAdderModal SetDescription(string description)
    {
        toolDescription = description;
        return this;
    }

    public ToolAdderModal SetCategoryID(int category)
    {
        toolCategory = category;
        return this;
    }

    /// <summary>
    /// Copies only the name and description from the item.
    /// </summary>
    public ToolAdderModal SetInfo(DBItem item)
    {
        this.SetName(item.name);
        this.SetDescription(item.description);
        return this;
    }

    public ToolAdderModal SetTextureImage(TextureImage img)
    {
        theImage = img;
        return this;
    }

    public ToolAdderModal OnConfirm(UnityAction eventHandler)
    {
        confirmEvent.AddListener(eventHandler);
        return this;
    }
}
