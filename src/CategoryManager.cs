/*
 * Lists the stored categories as coloured icon buttons and lets the user create or edit a category
 * through modal dialogs. Start loads the categories once, sorted by name, into a field that is
 * later read by the add-limit check and by both name-uniqueness checks. The add and edit dialogs
 * follow one pattern: a text input for the name, a button whose sprite colour holds the pending
 * colour and is set from a grid of swatches, and an accept button that validates before writing.
 * After a successful save the engine is asked to refresh the controller rather than patching the
 * list in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CategoryManager : Controller
{
    /// <summary>
    /// Categories loaded in Start. AddNewCategory compares their count with the limit, and
    /// NameAddValid and NameEditValid scan them for duplicate names.
    /// </summary>
    private AppSQL.Categories categories;

    public CategoryManager()
    {

    }

    /// <summary>
    /// Builds the screen in order: an analytics event, the one-time tour, an interstitial attempt
    /// and the title, then either the category list or an empty-state prompt.
    /// </summary>
    private void Start()
    {
        GetEngine().SendAnalytics("Categories", string.Empty);

        // The tour runs only when tours are enabled and its key is not yet stored. The key is
        // added right after the tour is shown, so the tour does not appear again on later visits.
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Categories"))
        {
            Tour(_.TOUR_CATEGORIES);
            GetEngine().settings.Add("Tour_Categories", true);
        }

        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.CATEGORY.S);

        this.categories = new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName();

        if (this.categories.Count > 0)
        {
            foreach (AppSQL.Category category in this.categories)
            {
                // Copying the loop variable into a local gives each click and long-press lambda
                // its own category reference, instead of one variable shared across iterations.
                AppSQL.Category curCategory = category;
                AddView<IconButtonView>()
                    .SetIcon(_.Colorize(category.Color, AppIcon.CATEGORY))
                    .SetText(category.Name)
                    .OnClick(() => EditCategory(curCategory))
                    .OnLongPress(() => AddModal<CategoryContextModal>().SetContext(curCategory).OnEdit(() => EditCategory(curCategory)));
            }

            // When the list is not empty, the floating add button goes in the engine's action
            // holder. The empty branch puts an inline add button in the content instead.
            GetEngine().GetActionHolder().AddView<FloatView>();
            GetEngine().GetActionHolder().AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(() => AddNewCategory());
        }
        else
        {
            AddView<TextView>().SetText(_.EMPTY(_.CATEGORY).S);
            AddView<TextView>().SetText(_.CREATE_REQUEST);
            AddView<ActionButtonView>()
                .SetIcon(AppIcon.ADD)
                .OnClick(() => AddNewCategory());
        }
    }

    /// <summary>
    /// Opens the create dialog when the user has the pro version or is below the configured
    /// category limit. Otherwise it opens a limit dialog that offers premium. For example, with a
    /// limit of 5, a count of 4 opens the dialog and a count of 5 shows the limit notice.
    /// </summary>
    public void AddNewCategory()
    {
        if (GetConfig().proVersion || this.categories.Count < GetEngine.Invoke().GetConfig().categoryLimit)
        {
            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
            modal.AddView<IconTextView>()
                .SetIcon(AppIcon.CATEGORY)
                .SetText(_.CREATE(_.CATEGORY));

            InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
            // The button's sprite colour also serves as the selected colour. The accept handler
            // reads it back when it builds the category, so without a pick it keeps whatever
            // colour the button started with.
            SpriteButtonView colorButton = modal.AddView<SpriteButtonView>().SetText(_.COLOR);
            colorButton.OnClick(() =>
            {
                ModalView colorModal = AddModal<ModalView>();

                // Each swatch in the 40 by 40 grid is painted with its palette colour. Clicking a
                // swatch copies that colour onto the dialog's colour button and closes the grid.
                GridLayoutView colorView = colorModal.AddView<GridLayoutView>().SetCellSize(new Vector3(40, 40));
                foreach (Color color in GetEngine().GetColorManager().colors)
                {
                    Color curColor = color;
                    SpriteButtonView curColorButton = colorButton;
                    colorView.AddView<SpriteButtonFullView>().OnClick(() =>
                    {
                        curColorButton.spriteComponent.color = curColor;
                        colorModal.Close();
                    }).spriteComponent.color = color;
                }
            });

            modal.AddView<SplitButtonView>()
                .SetLeftText(_.CANCEL)
                .SetRightText(_.ACCEPT)
                .OnClickLeftButton(() => modal.Close())
                .OnClickRightButton(() =>
                {
                    // Names shorter than three characters are rejected, so "ab" fails and "abc"
                    // passes. The duplicate check runs only after this length check succeeds.
                    if (name.GetValue().Length < 3)
                    {
                        NotifyError(_.TOO_SHORT(_.NAME));
                    }
                    else if (!NameAddValid(name.GetValue()))
                    {
                        NotifyError(_.EXISTS_ALREADY(_.CATEGORY, name.GetValue()));
                    }
                    else
                    {
                        AppSQL.Category category = new AppSQL.Category();
                        category.Name = name.GetValue();
                        category.Color = colorButton.spriteComponent.color;

                        // The new category is added through a freshly built Categories object. The
                        // loaded field is not updated here, so the analytics event and refresh
                        // follow the close.
                        new AppSQL.Categories().Add(category);
                        modal.Close();

                        GetEngine().SendAnalytics("NewCategory", category.Name);
                        GetEngine().RefreshController();
                    }
                });
        }
        else
        {
            ModalView limitModal = AddModal<ModalView>();
            limitModal.AddView<IconTextView>()
                .SetIcon(AppIcon.LIMIT_REACHED)
                .SetText(_.LIMIT_REACHED);
            limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.CATEGORY, this.categories.Count, GetEngine.Invoke().GetConfig().categoryLimit));
            limitModal.AddView<SplitButtonView>()
                .SetLeftText(_.BACK)
                .SetRightText(_.GET_PREMIUM)
                .OnClickLeftButton(() => limitModal.Close())
                .OnClickRightButton(() => GetEngine.Invoke().GetAppLimits().BuyPremium());
        }
    }

    /// <summary>
    /// Mirrors the create dialog, but pre-fills the input from RawName and the colour button from
    /// the category's current colour. It writes the accepted values directly onto the passed
    /// category object.
    /// </summary>
    private void EditCategory(AppSQL.Category category)
    {
        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>()
            .SetIcon(AppIcon.EDIT)
            .SetText(_.EDIT(_.CATEGORY));

        InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(category.RawName);
        SpriteButtonView colorButton = modal.AddView<SpriteButtonView>().SetText(_.COLOR);

        colorButton.spriteComponent.color = category.Color;
        colorButton.OnClick(() =>
        {
            ModalView colorModal = AddModal<ModalView>();

            GridLayoutView colorView = colorModal.AddView<GridLayoutView>().SetCellSize(new Vector3(40, 40));
            foreach (Color color in GetEngine().GetColorManager().colors)
            {
                Color curColor = color;
                SpriteButtonView curColorButton = colorButton;
                colorView.AddView<SpriteButtonFullView>().OnClick(() =>
                {
                    curColorButton.spriteComponent.color = curColor;
                    colorModal.Close();
                }).spriteComponent.color = color;
            }
        });

        modal.AddView<SplitButtonView>()
            .SetLeftText(_.CANCEL)
            .SetRightText(_.ACCEPT)
            .OnClickLeftButton(() => modal.Close())
            .OnClickRightButton(() =>
            {
                if (name.GetValue().Length < 3)
                {
                    NotifyError(_.TOO_SHORT(_.NAME));
                }
                else if (!NameEditValid(name.GetValue(), category))
                {
                    NotifyError(_.EXISTS_ALREADY(_.NAME, name.GetValue()));
                }
                else
                {
                    category.Name = name.GetValue();
                    category.Color = colorButton.spriteComponent.color;

                    modal.Close();
                    GetEngine().RefreshController();
                }
            });
    }

    /// <summary>
    /// Returns false as soon as any loaded category has exactly the given name. string.Equals is
    /// ordinal and case-sensitive, so "Work" and "work" count as different names.
    /// </summary>
    private bool NameAddValid(string name)
    {
        foreach (AppSQL.Category category in this.categories)
        {
            if (category.Name.Equals(name))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the same scan as NameAddValid, but ignores a match on the very same object (compared by
    /// reference), so only clashes with other categories fail.
    /// </summary>
    private bool NameEditValid(string name, AppSQL.Category current)
    {
        foreach (AppSQL.Category category in this.categories)
        {
            if (category.Name.Equals(name) && !ReferenceEquals(current, category))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Scales a 0-to-1 colour channel by 256, truncates it to an int and formats it as uppercase
    /// hex without padding. For example, 0.5 becomes 128, giving "80", and 0.02 becomes 5, giving
    /// "5".
    /// </summary>
    private string ColorToHex(float value)
    {
        return ((int)(value * 256)).ToString("X");
    }
}
