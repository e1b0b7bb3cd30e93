/*
 * Builds a modal that shows either a form for creating a rule or, at the configured cap outside
 * the pro version, a limit notice with a premium button. A rule carries a count with an action
 * type and two karma values, one for success and one for failure, plus links to tools picked in a
 * chooser modal. The setters preload these values before Start, and AddNewRule copies them into
 * the views. On accept the name is checked, the rule is stored, the tool picks are linked to its
 * ID, and the OnConfirm listeners fire before the modal closes.
 */
using UnityEngine.Events;
using AppSQL;

public class RuleAdderModal : ModalView
{
	/// <summary>
	/// Assigned in Start; AddNewRule reads its Count and stores the new rule through it, so Start
	/// must run first.
	/// </summary>
	private Rules rules;

	private string ruleName = string.Empty;
	private string ruleDescription = string.Empty;
	private int ruleCategory = 0;
	private TextureImage theImage;
	private int ruleCount = 0;
	/// <summary>
	/// Derived from ruleTypeString by SetRuleType; stays None when the string matches no enum name.
	/// </summary>
	private ActionType ruleType = ActionType.None;
	private string ruleTypeString = string.Empty;
	private int ruleGoodKarma = 0;
	private int ruleBadKarma = 0;
	/// <summary>
	/// Holds every handler given to OnConfirm; each fires once per successful accept.
	/// </summary>
	private UnityEvent confirmEvent = new UnityEvent();

	private void Start()
	{
		rules = new Rules(RuleSource.Rules);
		// Example: with ruleLimit 3, a third stored rule switches to the limit notice; two still
		// allow the form.
		if(GetConfig().proVersion || rules.Count < GetConfig().ruleLimit)
		{
			AddNewRule();
		}
		else
		{
			AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.RULE, rules.Count, GetEngine().GetConfig().ruleLimit));
			AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public void AddNewRule()
	{
		Image downloadedImage = new Image(this.theImage);
		// Repeated because the method is public; when it fails, the notice opens as a separate
		// modal whose Back button closes only that modal.
		if(GetConfig().proVersion || rules.Count < GetConfig().ruleLimit)
		{
			AddView<IconTextView>().SetIcon(AppIcon.SESSION_RULES).SetText(_.CREATE(_.RULE));
			InputView name = AddView<InputView>().SetDescription(_.NAME).SetValue(ruleName);
			TextareaView desc = AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(ruleDescription);

			DropdownView category = AddView<DropdownView>();
			category.AddOption(0, _.NONE);
			foreach(Category c in new Categories(CategorySource.Categories).SortByName())
			{
				if(!c.Name.Contains(":"))
				{
					category.AddOption(c.ID, _.Colorize(c.Color, "▼ " + c.Name));
				}
				else
				{
					// Each "prefix:" segment becomes four spaces plus a leading four, so
					// "Play:Game" shows as eight spaces then "Game"; names with no colon get "▼ ".
					category.AddOption(c.ID, _.Colorize(c.Color, "    " + System.Text.RegularExpressions.Regex.Replace(c.Name, @".*?\:", "    ")));
				}
			}
			category.SetValue(ruleCategory);

			HorizontalLayoutView hview = AddView<HorizontalLayoutView>();
			InputView value = hview.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(UnityEngine.UI.InputField.CharacterValidation.Integer).SetValue(ruleCount.ToString());
			DropdownView dropdown = hview.AddView<DropdownView>();
			Action.LoadActionTypes(dropdown);
			// The enum's integer value selects the option, and on accept the option value is cast
			// back to ActionType.
			dropdown.SetValue((int)ruleType);

			// Success and failure karma share one row; unlike the count field, neither has integer
			// validation here.
			HorizontalLayoutView hview1 = AddView<HorizontalLayoutView>();
			InputView goodKarma = hview1.AddView<InputView>().SetDescription(_.SUCCEDED(_.KARMA)).SetValue(ruleGoodKarma.ToString());
			InputView badKarma = hview1.AddView<InputView>().SetDescription(_.FAILED(_.KARMA)).SetValue(ruleBadKarma.ToString());

			AddView<SpriteButtonView>().SetText(_.DOWNLOADED_IMAGE).SetSprite(downloadedImage.GetSmallImage());

			// Given to the tools chooser through SetDict, so its picks persist here until accept,
			// even if the chooser is reopened with an empty chosen list.
			System.Collections.Generic.Dictionary<Tool, bool> toolsChanged = new System.Collections.Generic.Dictionary<Tool, bool>();
			AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() =>
			{
				// With no tools stored, an error appears instead of the chooser.
				if(new Tools(ToolSource.Tools).Count == 0)
				{
					NotifyError(_.EMPTY(_.TOY).S);
				}
				else
				{
					AddModal<ToolsChooser>().SetTitle(_.CHOOSE(_.TOY).S).SetAll(new Tools(ToolSource.Tools)).SetChosen(new System.Collections.Generic.List<Tool>()).SetDict(toolsChanged);
				}
			});

			AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() =>
				{
					// Names under three characters keep the form open with an error.
					if(name.GetValue().Length < 3)
					{
						NotifyError(_.TOO_SHORT(_.NAME));
					}
					else
					{
						Rule r = new Rule();
						// Option 0 is "none" and leaves Category unset.
						if(category.GetValue() != 0) r.Category = new Category(category.GetValue());
						r.Name = name.GetValue();
						r.Description = desc.GetValue();
						new Images().Add(downloadedImage);
						r.Image = downloadedImage;
						r.GoodKarma = Parse(goodKarma.GetValue());
						r.BadKarma = Parse(badKarma.GetValue());
						r.Type = (ActionType)dropdown.GetValue();
						r.Value = Parse(value.GetValue());
						rules.Add(r);

						// Keyed by r.ID, read after rules.Add(r); runs only when the tools chooser
						// recorded something.
						if(toolsChanged.Count > 0)
							new Tools(ToolSource.Rules, r.ID, false).Update(toolsChanged);

						NotifyRegular(_.ADDED(_.RULE));
						GetEngine().SendAnalytics("NewRule", r.Name);
						// Listeners run after the rule and its tool links are saved and before
						// Close.
						confirmEvent.Invoke();
						Close();
					}
				});
		}
		else
		{
			ModalView limitModal = AddModal<ModalView>();
			limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.RULE, rules.Count, GetEngine().GetConfig().ruleLimit));
			limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { limitModal.Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public RuleAdderModal SetName(string value)
	{
		this.ruleName = value;
		return this;
	}

	public RuleAdderModal SetDescription(string value)
	{
		this.ruleDescription = value;
		return this;
	}

	public RuleAdderModal SetCategory(int value)
	{
		this.ruleCategory = value;
		return this;
	}

	public RuleAdderModal SetTextureImage(TextureImage img)
	{
		this.theImage = img;
		return this;
	}

	public RuleAdderModal SetGoodKarma(int value)
	{
		this.ruleGoodKarma = value;
		return this;
	}

	public RuleAdderModal SetBadKarma(int value)
	{
		this.ruleBadKarma = value;
		return this;
	}

	public RuleAdderModal SetRuleCount(int value)
	{
		this.ruleCount = value;
		return this;
	}

	public RuleAdderModal SetRuleType(string value)
	{
		this.ruleTypeString = value;
		ruleType = ToActionType(this.ruleTypeString);
		return this;
	}

	/// <summary>
	/// actioncount feeds the rule count and actiontype the type lookup; category and image are not
	/// copied.
	/// </summary>
	public RuleAdderModal SetInfo(DBItem item)
	{
		SetName(item.name);
		SetDescription(item.description);
		SetGoodKarma(item.goodkarma);
		SetBadKarma(item.badkarma);
		SetRuleCount(item.actioncount);
		SetRuleType(item.actiontype);

		return this;
	}

	/// <summary>
	/// For each enum value, compares the name at that index in GetNames exactly and
	/// case-sensitively with the string; the first match wins, otherwise None.
	/// </summary>
	private ActionType ToActionType(string actionType)
	{
		foreach (int value in System.Enum.GetValues(typeof(ActionType)))
		{
			if (System.Enum.GetNames(typeof(ActionType))[value].Equals(actionType))
			{
				return (ActionType) value;
			}
		}
		return ActionType.None;
	}

	public RuleAdderModal OnConfirm(UnityAction eventHandler)
	{
		confirmEvent.AddListener(eventHandler);
		return this;
	}
}
