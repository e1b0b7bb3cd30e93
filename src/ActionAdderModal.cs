/*
 * Builds a modal that either shows a form for creating an action or, when the stored action count
 * has reached the configured cap and the app is not the pro version, a limit notice with a premium
 * button. Setter calls preload the field values, which are copied into the input views only when
 * Start calls AddNewAction, so the setters must run before Start. On accept the name is checked,
 * the action is saved, any positions and tools picked in the chooser modals are linked to its ID,
 * and the OnConfirm listeners fire before the modal closes.
 */
using UnityEngine.Events;
using AppSQL;

public class ActionAdderModal : ModalView
{
	/// <summary>
	/// Assigned in Start; AddNewAction reads its Count and adds to it, so it relies on Start having
	/// run first.
	/// </summary>
	private Actions actions;

	private string actionName = string.Empty;
	private string actionDescription = string.Empty;
	private int actionCategory = 0;
	private TextureImage theImage;
	private int actionKarma = 0;
	private int actionCount = 0;
	/// <summary>
	/// Set only through SetActionType, which converts the string; stays None when no enum name
	/// matches.
	/// </summary>
	private ActionType actionType = ActionType.None;
	private string actionTypeString = string.Empty;
	/// <summary>
	/// Collects every handler passed to OnConfirm, and all of them fire once per successful accept.
	/// </summary>
	private UnityEvent confirmEvent = new UnityEvent();

	private void Start()
	{
		actions = new Actions(ActionSource.Actions);
		// Example: with actionLimit 10, a count of 9 builds the form and a count of 10 shows the
		// limit notice; proVersion skips the comparison.
		if(GetConfig().proVersion || actions.Count < GetEngine().GetConfig().actionLimit)
		{
			AddNewAction();
		}
		else
		{
			AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.ACTION, actions.Count, GetEngine().GetConfig().actionLimit));
			AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public void AddNewAction()
	{
		Image downloadedImage = new Image(this.theImage);
		// Checked again because the method is public; when the cap is hit, the notice opens in a
		// separate modal whose Back button closes only that modal.
		if(GetConfig().proVersion || actions.Count < GetEngine().GetConfig().actionLimit)
		{
			AddView<IconTextView>().SetIcon(AppIcon.ACTIONS).SetText(_.CREATE(_.ACTION));
			InputView name = AddView<InputView>().SetDescription(_.NAME).SetValue(actionName);
			TextareaView desc = AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(actionDescription);

			DropdownView category = AddView<DropdownView>();
			category.AddOption(0, _.NONE);
			// Names without a colon get a "▼ " prefix. In names with one, each lazy match up to
			// and including a colon becomes four spaces, so "Home:Kitchen" shows as eight spaces
			// then "Kitchen", and "A:B:C" as twelve spaces then "C".
			foreach(Category c in new Categories(CategorySource.Categories).SortByName())
			{
				if(!c.Name.Contains(":"))
				{
					category.AddOption(c.ID, _.Colorize(c.Color, "▼ " + c.Name));
				}
				else
				{
					category.AddOption(c.ID, _.Colorize(c.Color, "    " + System.Text.RegularExpressions.Regex.Replace(c.Name, @".*?\:", "    ")));
				}
			}
			category.SetValue(actionCategory);

			HorizontalLayoutView hview = AddView<HorizontalLayoutView>();
			InputView value = hview.AddView<InputView>().SetDescription(_.NUMBER_OF(new WORD())).SetValidation(UnityEngine.UI.InputField.CharacterValidation.Integer).SetValue(actionCount.ToString());
			DropdownView dropdown = hview.AddView<DropdownView>();
			Action.LoadActionTypes(dropdown);
			// The enum's integer value selects the option, and on accept the chosen option value
			// is cast back to ActionType.
			dropdown.SetValue((int)actionType);

			InputView karma = AddView<InputView>().SetDescription(_.KARMA).SetValue(actionKarma.ToString());

			AddView<SpriteButtonView>().SetText(_.DOWNLOADED_IMAGE).SetSprite(downloadedImage.GetSmallImage());

			// Passed by reference to the chooser through SetDict, so picks made there stay here
			// until accept, even across reopenings, though each chooser opens with an empty chosen
			// list.
			System.Collections.Generic.Dictionary<Position, bool> positionsChanged = new System.Collections.Generic.Dictionary<Position, bool>();
			AddView<IconButtonView>().SetIcon(AppIcon.POSITIONS).SetText(_.CHOOSE(_.POSITION).S).OnClick(() =>
				{
					// With no positions stored, an error is shown instead of the chooser.
					if(new Positions(PositionSource.Positions).Count == 0)
					{
						NotifyError(_.EMPTY(_.POSITION).S);
					}
					else
					{
						AddModal<PositionsChooser>().SetTitle(_.CHOOSE(_.POSITION).S).SetAll(new Positions(PositionSource.Positions)).SetChosen(new System.Collections.Generic.List<Position>()).SetDict(positionsChanged);
					}
				});

			System.Collections.Generic.Dictionary<Tool, bool> toolsChanged = new System.Collections.Generic.Dictionary<Tool, bool>();
			AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() =>
				{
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
					// A name under three characters, such as "ab", leaves the modal open with an
					// error; "abc" passes.
					if(name.GetValue().Length < 3)
					{
						NotifyError(_.TOO_SHORT(_.NAME));
					}
					else
					{
						Action a = new Action();
						// Option 0 ("none") leaves the action without a category.
						if(category.GetValue() != 0) a.Category = new Category(category.GetValue());
						a.Name = name.GetValue();
						a.Description = desc.GetValue();
						new Images().Add(downloadedImage);
						a.Image = downloadedImage;
						a.Karma = Parse(karma.GetValue());
						a.Type = (ActionType)dropdown.GetValue();
						a.Value = Parse(value.GetValue());
						actions.Add(a);

						// Runs after actions.Add(a) and keys the links by a.ID; skipped when the
						// chooser recorded nothing.
						if(positionsChanged.Count > 0) new Positions(PositionSource.Actions, a.ID, false).Update(positionsChanged);
						if(toolsChanged.Count > 0) new Tools(ToolSource.Actions, a.ID, false).Update(toolsChanged);

						NotifyRegular(_.ADDED(_.ACTION));
						GetEngine().SendAnalytics("NewAction", a.Name);
						// Listeners run after the data is stored and before the modal closes.
						confirmEvent.Invoke();
						Close();
					}
				});
		}
		else
		{
			ModalView limitModal = AddModal<ModalView>();
			limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.ACTION, actions.Count, GetEngine().GetConfig().actionLimit));
			limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { limitModal.Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public ActionAdderModal SetName(string value)
	{
		this.actionName = value;
		return this;
	}

	public ActionAdderModal SetDescription(string value)
	{
		this.actionDescription = value;
		return this;
	}

	public ActionAdderModal SetCategory(int value)
	{
		this.actionCategory = value;
		return this;
	}

	public ActionAdderModal SetTextureImage(TextureImage img)
	{
		this.theImage = img;
		return this;
	}

	public ActionAdderModal SetKarma(int value)
	{
		this.actionKarma = value;
		return this;
	}

	public ActionAdderModal SetActionCount(int value)
	{
		this.actionCount = value;
		return this;
	}

	public ActionAdderModal SetActionType(string value)
	{
		this.actionTypeString = value;
		actionType = ToActionType(this.actionTypeString);
		return this;
	}

	public ActionAdderModal SetInfo(DBItem item)
	{
		// Category and image are not taken from the item and keep any value set earlier.
		SetName(item.name);
		SetDescription(item.description);
		SetKarma(item.karma);
		SetActionCount(item.actioncount);
		SetActionType(item.actiontype);

		return this;
	}

	/// <summary>
	/// For each enum value, takes the name at that index in GetNames and compares it exactly,
	/// case-sensitively, with the string; the first match is returned, otherwise None.
	/// </summary>
	private ActionType ToActionType(string actionType)
	{
		foreach(int value in System.Enum.GetValues(typeof(ActionType)))
		{
			if(System.Enum.GetNames(typeof(ActionType))[value].Equals(actionType))
			{
				return (ActionType)value;
			}
		}
		return ActionType.None;
	}

	public ActionAdderModal OnConfirm(UnityAction eventHandler)
	{
		confirmEvent.AddListener(eventHandler);
		return this;
	}
}
