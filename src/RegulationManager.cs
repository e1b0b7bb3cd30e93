/*
 * Builds a screen listing regulation records, either grouped into collapsible category sections or
 * as a flat list, with forms to create and edit them and a button to change the sort order. Start
 * loads every regulation sorted by name and re-sorts by the stored sort setting. It wires each
 * list item to EditRule on tap and to a context modal on long press. The rules field is shared
 * with AddNewRule, which checks its count against a limit and appends new rules to it. AddNewRule
 * and EditRule each build a modal form, reject names shorter than three characters, write the
 * fields onto a rule and refresh the screen; SwitchSortMethod cycles the stored sort index and
 * refreshes too.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 0108

public class RegulationManager : Controller {

    /// <summary>
    /// Filled in Start; AddNewRule reads its Count for the limit check and adds to it, so Start
    /// must have run before AddNewRule is called.
    /// </summary>
    private AppSQL.Regulations rules;

    //Controller

    private void Start() {
        GetEngine().SendAnalytics("Regulations", string.Empty);
        // The tour key is recorded after the first showing, so later visits skip the tour even
        // while ShowTour stays on.
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Regulations")) {
            Tour(_.TOUR_REGULATIONS);
            GetEngine().settings.Add("Tour_Regulations", true);
        }
        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.REGULATION.S);

        // Name order is the base order; a category or description sort is applied on top of it
        // below.
        rules = new AppSQL.Regulations(AppSQL.RegulationSource.Regulations).SortAsc(SortType.Name);

        if (rules.Count > 0) {

            this.AddView<IconTextView>().SetAlign(TextAnchor.MiddleCenter).SetIcon(AppIcon.FILTER)
            .SetText(_.SORT_METHOD + _.SORT_METHODS[GetEngine().settings.SortMethod]);

            // SortMethod is stored as an int and compared with the cast enum; any value other than
            // Category or Description keeps the name order.
            if (GetEngine().settings.SortMethod == (int)SortType.Category) {
                rules.SortAsc(SortType.Category);

                // Grouping relies on the category sort putting same-category rules next to each
                // other: a new header is added whenever the ID differs from the previous rule's,
                // so categories A, A, B give two headers.
                AppSQL.Category lastCategory = null;
                VerticalLayoutView collapse = null;
                foreach (AppSQL.Regulation rule in rules) {

                    
                    // Per-iteration copies captured by the lambdas below, so each click acts on
                    // this iteration's rule and section.
                    AppSQL.Regulation r = rule;
                    VerticalLayoutView last = collapse;

                    // The header lambda captures the variable last, not its current value;
                    // reassigning it to the new section below makes the header toggle that
                    // section.
                    if (lastCategory == null || lastCategory.ID != rule.Category.ID) {
                        lastCategory = rule.Category;

                        // An empty category name is shown with the NONE label.
                        this.AddView<IconButtonView>().SetText(rule.Category.Name==string.Empty? _.NONE : rule.Category.Name)
                        .SetIcon(_.Colorize(rule.Category.Color, AppIcon.CATEGORY))
                        .OnClick(() => last.Toggle());

                        // Each new section is hidden right after creation, so every category
                        // starts collapsed until its header is clicked.
                        collapse = this.AddView<VerticalLayoutView>().SetIndent(15);

                        last = collapse;
                        last.Hide();
                    }

                    // Items go into last, which is the section of the current category.
                    last.AddView<ListItemView>().SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.Karma).SetImage(rule.Image)
                    .OnClick(()=>EditRule(r))
                    .OnLongPress(()=>this.AddModal<RuleContextModal>().SetContext(r).OnEdit(()=>EditRule(r)));
                }
            } else {
                // Only the Description setting needs a re-sort here; other values keep the name
                // order from loading.
                if (GetEngine().settings.SortMethod == (int)SortType.Description)
                    rules.SortAsc(SortType.Description);
                foreach (AppSQL.Regulation rule in rules) {
                    AppSQL.Regulation curRule = rule;

                    this.AddView<ListItemView>().SetImage(rule.Image).SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.Karma)
                    .OnClick(delegate { EditRule(curRule); })
                    .OnLongPress(delegate { this.AddModal<RuleContextModal>().SetContext(curRule).OnEdit(delegate { EditRule(curRule); }); });

                }
            }

            //It need 2 separate main actions (buttons),to prevent adding action on button remove
            if (GetEngine().settings.ApiEnabled) {
                // The API button is added only when ApiEnabled is set and opens APIListController
                // with a regulation context.
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() => this.ChangeController<APIListController>().SetContext<AppSQL.Regulation>());
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.FILTER).OnClick(() => SwitchSortMethod());
            GetEngine().GetActionHolder().AddView<FloatView>();
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() => AddNewRule());
        } else {
            // In the empty state, the add button sits inline on the screen instead of in the
            // action holder, and no sort button is offered.
            this.AddView<TextView>().SetText(_.EMPTY(_.REGULATION).S);
            this.AddView<TextView>().SetText(_.CREATE_REQUEST);

            this.AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() => AddNewRule());
            if (GetEngine().settings.ApiEnabled) {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() => this.ChangeController<APIListController>().SetContext<AppSQL.Regulation>());
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
                
        }
    }

    //Methods

    public void AddNewRule() {
        // The limit is skipped for the pro version; otherwise the count must be below
        // regulationLimit, so with a limit of 10, nine rules allow one more and ten open the limit
        // modal.
        if (GetConfig().proVersion || rules.Count < GetEngine().GetConfig().regulationLimit) {
            // Used as the rule's image if the user never picks one; the chooser callback replaces
            // it.
            AppSQL.Image selectedImage = new AppSQL.Image();

            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();

            modal.AddView<IconTextView>().SetIcon(AppIcon.RULES).SetText(_.CREATE(_.REGULATION));
            InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
            TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION);
            DropdownView category = modal.AddView<DropdownView>();
            // Option 0 stands for no category and is preselected.
            category.AddOption(0, _.NONE);
            category.SetValue(0);
            foreach (AppSQL.Category cat in new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName()) {
                // Names without a colon get a marker; names with one are indented, and the lazy
                // regex replaces each prefix up to and including a colon with spaces, so "A:B"
                // becomes eight spaces followed by "B".
                if (!cat.Name.Contains(":"))
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
                else
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + System.Text.RegularExpressions.Regex.Replace(cat.Name, ".*?\\:", "    ")));
            }

            // Only integer input is allowed, capped at 8 characters, which keeps the text passed
            // to Parse within int range.
            InputView karma = modal.AddView<InputView>().SetDescription(_.KARMA).SetValidation(InputField.CharacterValidation.Integer);
            karma.inputComponent.characterLimit = 8;

            SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(_.NOTHING_CHOSEN(_.IMAGE).S);
            spriteBtn.OnClick(() => this.AddModal<SpriteChooserModal>().OnImageSelected((img) => {
                spriteBtn.SetSprite(img.GetSmallImage());
                spriteBtn.SetText(img.Name);
                selectedImage = img;
            }));

            modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(delegate { modal.Close(); }).OnClickRightButton(delegate {
                // A name shorter than 3 characters is rejected and the modal stays open for
                // correction.
                if (name.GetValue().Length < 3) {
                    NotifyError(_.TOO_SHORT(_.NAME));
                } else {
                    AppSQL.Regulation rule = new AppSQL.Regulation();

                    // With option 0 the new rule's Category is left at its default.
                    if (category.GetValue() != 0)
                        rule.Category = new AppSQL.Category(category.GetValue());
                    rule.Name = name.GetValue();
                    rule.Description = desc.GetValue();
                    rule.Image = selectedImage;
                    rule.Karma = Parse(karma.GetValue());

                    // The rule is appended to the shared collection, then the screen is refreshed
                    // so the list shows it.
                    rules.Add(rule);

                    modal.Close();
                    GetEngine().SendAnalytics("NewRegulation", rule.Name);
                    GetEngine().RefreshController();
                }
            });
        } else {
            ModalView limitModal = this.AddModal<ModalView>();
            limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
            limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.REGULATION, rules.Count, GetEngine().GetConfig().regulationLimit));
            limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(delegate { limitModal.Close(); })
                .OnClickRightButton(delegate { GetEngine().GetAppLimits().BuyPremium(); });
        }
    }

    /// <summary>
    /// Changes the passed rule in place; newImage stays null unless the user picks an image, which
    /// means keep the current one.
    /// </summary>
    private void EditRule(AppSQL.Regulation rule) {
        AppSQL.Image newImage = null;

        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(_.REGULATION));

        // The form is prefilled from RawName and RawDescription rather than Name and Description.
        InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(rule.RawName);
        TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(rule.RawDescription);
        DropdownView category = modal.AddView<DropdownView>();
        category.AddOption(0, _.NONE);
        foreach (AppSQL.Category cat in new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName()) {
            if (!cat.Name.Contains(":"))
                category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
            else
                category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + System.Text.RegularExpressions.Regex.Replace(cat.Name, ".*?\\:", "    ")));
        }
        // Preselects the current category; this reads rule.Category.ID, so the rule must have a
        // non-null Category.
        category.SetValue(rule.Category.ID);

        InputView karma = modal.AddView<InputView>().SetDescription(_.KARMA).SetValidation(InputField.CharacterValidation.Integer)
            .SetValue(rule.Karma.ToString());
        karma.inputComponent.characterLimit = 8;

        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(rule.Image.Name).SetSprite(rule.Image.GetSmallImage());
        spriteBtn.OnClick(() => this.AddModal<SpriteChooserModal>().OnImageSelected((img) => {
            spriteBtn.SetSprite(img.GetSmallImage());
            spriteBtn.SetText(img.Name);
            newImage = img;
        }));

        modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(delegate { modal.Close(); }).OnClickRightButton(delegate {
            if (name.GetValue().Length < 3) {
                NotifyError(_.TOO_SHORT(_.NAME));
            } else {
                // Choosing 0 replaces the category with a new default Category, so clearing the
                // category takes effect instead of keeping the old one.
                if (category.GetValue() != 0)
                    rule.Category = new AppSQL.Category(category.GetValue());
                else
                    rule.Category = new AppSQL.Category();
                rule.Name = name.GetValue();
                rule.Description = desc.GetValue();
                rule.Karma = Parse(karma.GetValue());
                // The image is replaced only when one was picked in the chooser.
                if (newImage!=null)
                    rule.Image = newImage;

                modal.Close();
                GetEngine().RefreshController();
            }
        });
    }

    private void SwitchSortMethod() { 
        // Cycles 0 to n-1, where n is the number of SortType names; with three names, 2 wraps to
        // 0. This assumes the enum values run contiguously from 0.
        GetEngine().settings.SortMethod = (GetEngine().settings.SortMethod+1 >= Enum.GetNames(typeof(SortType)).Length) ? 0 : GetEngine().settings.SortMethod + 1;
        // Refreshes so the list is rebuilt in the new order.
        RefreshController();
    }
    
}
