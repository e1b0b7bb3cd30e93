/*
 * Builds a Unity screen that lists rules loaded through AppSQL. The list is sorted by name, then
 * re-sorted by description or category according to the stored SortMethod setting. In category
 * mode the rules are grouped under collapsible headers; otherwise they form one flat list. Each
 * item opens EditRule on tap and a context modal on long press. AddNewRule and EditRule build
 * modals whose accept handler checks the name, writes the fields to a rule, updates tool links
 * from a dictionary of toggles and then asks the engine to refresh the controller. The rules field
 * is set in Start and read by AddNewRule, so Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 0108

/// <summary>
/// Screen listing rules, structured like the regulations screen. Each rule also has success and
/// failure karma, an action type with a count, and optional linked tools. Free users are capped at
/// ruleLimit.
/// </summary>
public class RuleManager : Controller {

    /// <summary>
    /// Set in Start and used by AddNewRule for both the free-tier count and Add, so it stays null
    /// until Start has run.
    /// </summary>
    private AppSQL.Rules rules;

    //Controller

    private void Start() {
        GetEngine().SendAnalytics("Rules", string.Empty);
        // The tour is shown once. The settings key marks it as seen, and turning ShowTour off
        // suppresses it entirely.
        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Rules")) {
            Tour(_.TOUR_RULES);
            GetEngine().settings.Add("Tour_Rules", true);
        }
        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.RULE.S);

        // Name order is the base order. SortMethod 1 re-sorts by description and 2 by category.
        rules = new AppSQL.Rules(AppSQL.RuleSource.Rules).SortAsc(SortType.Name);

        // An empty collection takes the else branch, which shows no sort label or sort button and
        // places the add button in the content.
        if (rules.Count > 0) {

            // SORT_METHODS is indexed directly by SortMethod, so it needs an entry for every value
            // SwitchSortMethod can produce.
            this.AddView<IconTextView>().SetAlign(TextAnchor.MiddleCenter).SetIcon(AppIcon.FILTER)
            .SetText(_.SORT_METHOD + _.SORT_METHODS[GetEngine().settings.SortMethod]);

            if (GetEngine().settings.SortMethod == (int)SortType.Category) {
                // Rules of one category must be adjacent, because only the previous rule's
                // category is compared when opening a group.
                rules.SortAsc(SortType.Category);

                AppSQL.Category lastCategory = null;
                VerticalLayoutView collapse = null;
                foreach (AppSQL.Rule rule in rules) {


                    // Per-iteration copies so each item's handlers act on their own rule.
                    AppSQL.Rule r = rule;
                    // Starts as the current group, so a rule with the same category as the
                    // previous one is added to that group.
                    VerticalLayoutView last = collapse;

                    // Opens a new group on the first rule and whenever the category ID changes.
                    // Categories ordered A, A, B give two headers.
                    if (lastCategory == null || lastCategory.ID != rule.Category.ID) {
                        lastCategory = rule.Category;

                        // A rule with an empty category name is listed under None. The header's
                        // lambda captures the variable last, not its current value, so it toggles
                        // the group assigned to last just below.
                        this.AddView<IconButtonView>().SetText(rule.Category.Name == string.Empty ? _.NONE : rule.Category.Name)
                        .SetIcon(_.Colorize(rule.Category.Color, AppIcon.CATEGORY))
                        .OnClick(() => last.Toggle());

                        // Each group is an indented vertical layout that holds the items of one
                        // category.
                        collapse = this.AddView<VerticalLayoutView>().SetIndent(15);

                        last = collapse;
                        // Groups start collapsed until their header is tapped.
                        last.Hide();
                    }

                    // Both success and failure karma are passed, so the item can show the two
                    // values of the rule.
                    last.AddView<ListItemView>().SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.GoodKarma, rule.BadKarma).SetImage(rule.Image)
                    .OnClick(() => EditRule(r))
                    .OnLongPress(() => this.AddModal<TempRuleContextModal>().SetContext(r).OnEdit(() => EditRule(r)));
                }
            } else {
                // SortMethod 0 needs no re-sort because the collection is already in name order.
                if (GetEngine().settings.SortMethod == (int)SortType.Description)
                    rules.SortAsc(SortType.Description);
                foreach (AppSQL.Rule rule in rules) {
                    // Per-iteration copy for the delegates, so each item edits its own rule.
                    AppSQL.Rule curRule = rule;

                    this.AddView<ListItemView>().SetImage(rule.Image).SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.GoodKarma, rule.BadKarma)
                    .OnClick(delegate { EditRule(curRule); })
                    .OnLongPress(delegate { this.AddModal<TempRuleContextModal>().SetContext(curRule).OnEdit(delegate { EditRule(curRule); }); });

                }
            }

            //It need 2 separate main actions (buttons),to prevent adding action on button remove
            if (GetEngine().settings.ApiEnabled) {
                // Opens the API list controller with Rule as its context type. A FloatView follows
                // each action button before the next one.
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() => this.ChangeController<APIListController>().SetContext<AppSQL.Rule>());
                GetEngine().GetActionHolder().AddView<FloatView>();
            }
            // Cycles the sort method through SwitchSortMethod.
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.FILTER).OnClick(() => SwitchSortMethod());
            GetEngine().GetActionHolder().AddView<FloatView>();
            GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() => AddNewRule());
        } else {
            // Empty state, with a message and a prompt to create the first rule.
            this.AddView<TextView>().SetText(_.EMPTY(_.RULE).S);
            this.AddView<TextView>().SetText(_.CREATE_REQUEST);

            // The add button sits in the content here, because the action holder gets no add
            // button in this branch.
            this.AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(() => AddNewRule());
            if (GetEngine().settings.ApiEnabled) {
                GetEngine().GetActionHolder().AddView<ActionButtonView>().SetIcon(AppIcon.BDSM_DB).OnClick(() => this.ChangeController<APIListController>().SetContext<AppSQL.Rule>());
                GetEngine().GetActionHolder().AddView<FloatView>();
            }

        }
    }

    //Methods

    public void AddNewRule() {
        // Pro bypasses the cap. Otherwise a rule can be added only while the count is below
        // ruleLimit.
        if (GetConfig().proVersion || rules.Count < GetEngine().GetConfig().ruleLimit) {
            // Defaults to an empty image, so a rule created without picking one still has an Image
            // object.
            AppSQL.Image selectedImage = new AppSQL.Image();

            ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();

            modal.AddView<IconTextView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.CREATE(_.RULE));
            InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
            TextareaView desc = modal.AddView<TextareaView>().SetDescription(_.DESCRIPTION);
            DropdownView category = modal.AddView<DropdownView>();
            // Value 0 stands for no category and is the preselected option.
            category.AddOption(0, _.NONE);
            category.SetValue(0);
            foreach (AppSQL.Category cat in new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName()) {
                // A name with a colon is a subcategory. The lazy pattern replaces every "prefix:"
                // segment with four spaces, so "A:B" shows as eight spaces then "B", and "A:B:C"
                // as twelve spaces then "C". Top-level names get the arrow instead.
                if (!cat.Name.Contains(":"))
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "▼ " + cat.Name));
                else
                    category.AddOption(cat.ID, _.Colorize(cat.Color, "    " + System.Text.RegularExpressions.Regex.Replace(cat.Name, ".*?\\:", "    ")));
            }


            HorizontalLayoutView valueRow = modal.AddView<HorizontalLayoutView>();
            // Integer-validated count field. Its text is converted with Parse and stored in
            // rule.Value when the dialog is accepted.
            InputView value = valueRow.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(InputField.CharacterValidation.Integer);

            DropdownView dropdown = valueRow.AddView<DropdownView>();
            // Rule.Type is cast straight from the selected value, so the option values loaded here
            // must match ActionType values.
            AppSQL.Action.LoadActionTypes(dropdown);
            // Preselects the option whose value is 0.
            dropdown.SetValue(0);

            HorizontalLayoutView karmaRow = modal.AddView<HorizontalLayoutView>();
            // Unlike the count field, neither karma input sets a validation, so their raw text
            // goes to Parse on accept.
            InputView goodKarma = karmaRow.AddView<InputView>().SetDescription(_.SUCCEDED(_.KARMA));
            InputView badKarma = karmaRow.AddView<InputView>().SetDescription(_.FAILED(_.KARMA));

            SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(_.NOTHING_CHOSEN(_.IMAGE));
            // Each pick updates the preview and replaces selectedImage, so the last image chosen
            // before accepting is the one saved.
            spriteBtn.OnClick(() => this.AddModal<SpriteChooserModal>().OnImageSelected((img) => {
                spriteBtn.SetSprite(img.GetSmallImage());
                spriteBtn.SetText(img.Name);
                selectedImage = img;
            }));

            // Collects the tools toggled in the chooser. They are written only when the dialog is
            // accepted, and cancelling discards them.
            Dictionary<AppSQL.Tool, bool> toolsChanged = new Dictionary<AppSQL.Tool, bool>();
            // Opens the tool chooser, which writes its toggles into toolsChanged.
            modal.AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() => {
                // The chooser is opened only when at least one tool exists.
                if (new AppSQL.Tools(AppSQL.ToolSource.Tools).Count == 0) {
                    NotifyError(_.EMPTY(_.TOY).S);
                } else {
                    // A new rule has no linked tools yet, so the chosen list starts empty.
                    this.AddModal<ToolsChooser>().SetTitle(_.CHOOSE(_.TOY).S).SetAll(new AppSQL.Tools(AppSQL.ToolSource.Tools)).SetChosen(new List<AppSQL.Tool>()).SetDict(toolsChanged);
                }
            });

            // Cancel only closes the modal. Nothing is written, so any toggles in toolsChanged are
            // dropped with it.
            modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(delegate { modal.Close(); }).OnClickRightButton(delegate {
                // Names shorter than 3 characters are rejected and the dialog stays open. "ab"
                // fails and "abc" passes.
                if (name.GetValue().Length < 3) {
                    NotifyError(_.TOO_SHORT(_.NAME));
                } else {
                    AppSQL.Rule rule = new AppSQL.Rule();

                    // The category is only assigned when a real one is chosen; otherwise the new
                    // rule keeps its default.
                    if (category.GetValue() != 0)
                        rule.Category = new AppSQL.Category(category.GetValue());
                    rule.Name = name.GetValue();
                    rule.Description = desc.GetValue();
                    rule.Image = selectedImage;
                    rule.GoodKarma = Parse(goodKarma.GetValue());
                    rule.BadKarma = Parse(badKarma.GetValue());
                    // The selected dropdown value is cast straight to ActionType.
                    rule.Type = (AppSQL.ActionType)dropdown.GetValue();
                    rule.Value = Parse(value.GetValue());

                    rules.Add(rule);
                    // Runs after rules.Add because the links are keyed by rule.ID. It is skipped
                    // when no tool was toggled.
                    if (toolsChanged.Count > 0)
                        new AppSQL.Tools(AppSQL.ToolSource.Rules, rule.ID, false).Update(toolsChanged);

                    modal.Close();
                    // Sends an analytics event named NewRule, with the rule name as its detail.
                    GetEngine().SendAnalytics("NewRule", rule.Name);
                    GetEngine().RefreshController();
                }
            });
        } else {
            // Shown when a free user has reached ruleLimit. It reports the current count against
            // the limit and offers a premium purchase.
            ModalView limitModal = this.AddModal<ModalView>();
            limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
            limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.RULE, rules.Count, GetEngine().GetConfig().ruleLimit));
            limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(delegate { limitModal.Close(); })
                .OnClickRightButton(delegate { GetEngine().GetAppLimits().BuyPremium(); });
        }
    }

    /// <summary>
    /// Edits the given rule object in place through a modal. Nothing changes unless the dialog is
    /// accepted with a valid name.
    /// </summary>
    private void EditRule(AppSQL.Rule rule) {
        // Null means keep the current image. It is replaced only if the picker returns one.
        AppSQL.Image newImage = null;

        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(_.RULE));

        // The fields are filled from RawName and RawDescription, not the Name and Description
        // shown in the list.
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
        // Set after all options are added so the stored ID can be matched. A rule without a
        // category has ID 0 and selects None.
        category.SetValue(rule.Category.ID);

        HorizontalLayoutView valueRow = modal.AddView<HorizontalLayoutView>();
        InputView value = valueRow.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(InputField.CharacterValidation.Integer)
            .SetValue(rule.Value.ToString());
        DropdownView dropdown = valueRow.AddView<DropdownView>();
        AppSQL.Action.LoadActionTypes(dropdown);
        // Selects the stored type by its integer value, which must match the option values loaded
        // above.
        dropdown.SetValue((int)rule.Type);

        HorizontalLayoutView karmaRow = modal.AddView<HorizontalLayoutView>();
        // Both karma fields are prefilled with their current values as text, so accepting without
        // edits parses them back.
        InputView goodKarma = karmaRow.AddView<InputView>().SetDescription(_.SUCCEDED(_.KARMA)).SetValue(rule.GoodKarma.ToString());
        InputView badKarma = karmaRow.AddView<InputView>().SetDescription(_.FAILED(_.KARMA)).SetValue(rule.BadKarma.ToString());

        // The button starts with the rule's current image name and small sprite.
        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(rule.Image.Name).SetSprite(rule.Image.GetSmallImage());
        spriteBtn.OnClick(() => this.AddModal<SpriteChooserModal>().OnImageSelected((img) => {
            spriteBtn.SetSprite(img.GetSmallImage());
            spriteBtn.SetText(img.Name);
            newImage = img;
        }));

        // A new dictionary for each dialog, so toggles from an earlier, cancelled edit never carry
        // over.
        Dictionary<AppSQL.Tool, bool> toolsChanged = new Dictionary<AppSQL.Tool, bool>();
        modal.AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() => {
            if (new AppSQL.Tools(AppSQL.ToolSource.Tools).Count == 0) {
                NotifyError(_.EMPTY(_.TOY).S);
            } else {
                // Existing links for this rule preselect the chooser. Only the toggles collected
                // in toolsChanged are applied on accept.
                this.AddModal<ToolsChooser>().SetTitle(_.CHOOSE(_.TOY).S).SetAll(new AppSQL.Tools(AppSQL.ToolSource.Tools)).SetChosen(new AppSQL.Tools(AppSQL.ToolSource.Rules, rule.ID, true)).SetDict(toolsChanged);
            }
        });

        // Accept writes every field back to the same rule object that the list item passed in.
        modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(delegate { modal.Close(); }).OnClickRightButton(delegate {
            if (name.GetValue().Length < 3) {
                NotifyError(_.TOO_SHORT(_.NAME));
            } else {
                // Choosing "None" replaces the category with an empty one, clearing any previous
                // category.
                if (category.GetValue() != 0)
                    rule.Category = new AppSQL.Category(category.GetValue());
                else
                    rule.Category = new AppSQL.Category();
                // Name and description are overwritten with the edited raw text.
                rule.Name = name.GetValue();
                rule.Description = desc.GetValue();
                rule.GoodKarma = Parse(goodKarma.GetValue());
                rule.BadKarma = Parse(badKarma.GetValue());
                rule.Type = (AppSQL.ActionType)dropdown.GetValue();
                rule.Value = Parse(value.GetValue());
                // The image is replaced only when the picker returned one during this dialog.
                if (newImage != null)
                    rule.Image = newImage;
                // Only the tools toggled in this dialog are updated. Untouched links stay as they
                // are.
                if (toolsChanged.Count > 0)
                    new AppSQL.Tools(AppSQL.ToolSource.Rules, rule.ID, false).Update(toolsChanged);
                // Closes the modal, then refreshes so the list reflects the edited rule.
                modal.Close();
                GetEngine().RefreshController();
            }
        });
    }

    /// <summary>
    /// Cycles through as many methods as SortType has names. With three names the order is 0, 1, 2,
    /// 0.
    /// </summary>
    private void SwitchSortMethod() {
        GetEngine().settings.SortMethod = (GetEngine().settings.SortMethod + 1 >= Enum.GetNames(typeof(SortType)).Length) ? 0 : GetEngine().settings.SortMethod + 1;
        // The new value is stored in settings before the refresh, so the next build reads it for
        // both the label and the ordering.
        RefreshController();
    }
}
