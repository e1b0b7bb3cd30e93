/*
 * Builds a modal that shows either a form for creating a position or, once the stored positions
 * reach the configured cap outside the pro version, a limit notice. Field values set through the
 * setters before Start are copied into the views when AddNewPosition builds the form. Two chooser
 * modals fill shared dictionaries of tools and actions, and accepting saves the position, links
 * those picks to its ID, notifies the OnConfirm listeners and closes.
 */
using UnityEngine.Events;
using AppSQL;

public class PositionAdderModal : ModalView
{
	/// <summary>
	/// Assigned in Start and read by AddNewPosition for the cap check and for saving the new
	/// position.
	/// </summary>
	private Positions positions;

	private string positionName = string.Empty;
	private string positionDescription = string.Empty;
	private int positionCategory = 0;
	private TextureImage theImage;
	/// <summary>
	/// Handlers added by OnConfirm; each runs once on every successful save.
	/// </summary>
	private UnityEvent confirmEvent = new UnityEvent();

	private void Start()
	{
		positions = new Positions(PositionSource.Positions);
		// Example: positionLimit 5 and 5 stored positions gives the limit notice; 4 gives the
		// form.
		if(GetConfig().proVersion || positions.Count < GetEngine().GetConfig().positionLimit)
		{
			AddNewPosition();
		}
		else
		{
			AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.POSITION, positions.Count, GetEngine().GetConfig().positionLimit));
			AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public void AddNewPosition()
	{
		Image downloadedImage = new Image(this.theImage);
		// Repeats the cap check; if it fails, a separate limit modal opens on top, and its Back
		// button closes only that modal.
		if(GetConfig().proVersion || positions.Count < GetEngine().GetConfig().positionLimit)
		{
			AddView<IconTextView>().SetIcon(AppIcon.POSITIONS).SetText(_.CREATE(_.POSITION).S);
			InputView name = AddView<InputView>().SetDescription(_.NAME).SetValue(positionName);
			TextareaView desc = AddView<TextareaView>().SetDescription(_.DESCRIPTION).SetValue(positionDescription);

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
					// Child categories, whose names contain a colon, are indented: "Room:Bed"
					// becomes eight spaces then "Bed", while top-level names get "▼ ".
					category.AddOption(c.ID, _.Colorize(c.Color, "    " + System.Text.RegularExpressions.Regex.Replace(c.Name, @".*?\:", "    ")));
				}
			}
			category.SetValue(positionCategory);

			AddView<SpriteButtonView>().SetText(_.DOWNLOADED_IMAGE).SetSprite(downloadedImage.GetSmallImage());

			// The chooser writes into this dictionary through SetDict; the accept handler reads it
			// later.
			System.Collections.Generic.Dictionary<Tool, bool> toolsChanged = new System.Collections.Generic.Dictionary<Tool, bool>();
			AddView<IconButtonView>().SetIcon(AppIcon.TOOLS).SetText(_.CHOOSE(_.TOY).S).OnClick(() =>
				{
					// An empty tool list produces an error rather than an empty chooser.
					if(new Tools(ToolSource.Tools).Count == 0)
					{
						NotifyError(_.EMPTY(_.TOY).S);
					}
					else
					{
						ToolsChooser toolsChooser = AddModal<ToolsChooser>();
						toolsChooser.SetTitle(_.CHOOSE(_.TOY).S).SetAll(new Tools(ToolSource.Tools)).SetChosen(new System.Collections.Generic.List<Tool>()).SetDict(toolsChanged);
					}
				});

			System.Collections.Generic.Dictionary<Action, bool> actionsChanged = new System.Collections.Generic.Dictionary<Action, bool>();
			AddView<IconButtonView>().SetIcon(AppIcon.ACTIONS).SetText(_.CHOOSE(_.ACTION).S).OnClick(() =>
				{
					// Same guard for actions: with none stored, an error is shown instead.
					if(new Actions(ActionSource.Actions).Count == 0)
					{
						NotifyError(_.EMPTY(_.ACTION).S);
					}
					else
					{
						ActionsChooser actionsChooser = AddModal<ActionsChooser>();
						actionsChooser.SetTitle(_.CHOOSE(_.ACTION).S).SetAll(new Actions(ActionSource.Actions)).SetChosen(new System.Collections.Generic.List<Action>()).SetDict(actionsChanged);
					}
				});

			AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() =>
				{
					// Fewer than three characters keeps the form open with an error.
					if(name.GetValue().Length < 3)
					{
						NotifyError(_.TOO_SHORT(_.NAME));
					}
					else
					{
						Position p = new Position();
						// Value 0 is the "none" option, so no category is attached.
						if(category.GetValue() != 0) p.Category = new Category(category.GetValue());
						p.Name = name.GetValue();
						p.Description = desc.GetValue();
						new Images().Add(downloadedImage);
						p.Image = downloadedImage;
						positions.Add(p);

						// Uses p.ID, read after positions.Add(p); runs only when the tools chooser
						// recorded something.
						if(toolsChanged.Count > 0)
							new Tools(ToolSource.Positions, p.ID, false).Update(toolsChanged);

						// Links the picked actions to the new position in the same way, only when
						// there is at least one entry.
						if(actionsChanged.Count > 0)
							new Actions(ActionSource.Positions, p.ID, false).Update(actionsChanged);

						NotifyRegular(_.ADDED(_.POSITION));
						GetEngine().SendAnalytics("NewPosition", p.Name);
						confirmEvent.Invoke();
						Close();
					}
				});
		}
		else
		{
			ModalView limitModal = AddModal<ModalView>();
			limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.POSITION, positions.Count, GetEngine().GetConfig().positionLimit));
			limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { limitModal.Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public PositionAdderModal SetName(string name)
	{
		positionName = name;
		return this;
	}

	public PositionAdderModal SetDescription(string description)
	{
		positionDescription = description;
		return this;
	}

	public PositionAdderModal SetCategoryID(int category)
	{
		positionCategory = category;
		return this;
	}

	public PositionAdderModal SetTextureImage(TextureImage img)
	{
		this.theImage = img;
		return this;
	}

	/// <summary>
	/// Copies only name and description; category and image stay as set by their own setters.
	/// </summary>
	public PositionAdderModal SetInfo(DBItem item)
	{
		SetName(item.name);
		SetDescription(item.description);

		return this;
	}

	public PositionAdderModal OnConfirm(UnityAction eventHandler)
	{
		confirmEvent.AddListener(eventHandler);
		return this;
	}
}
