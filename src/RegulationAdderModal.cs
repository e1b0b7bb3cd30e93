/*
 * Builds a modal that shows either a form for creating a regulation or, at the configured cap
 * outside the pro version, a limit notice with a premium button. Values set through the setters
 * before Start are copied into the views when AddNewRule builds the form. This form has no chooser
 * modals; accepting checks the name, stores the regulation with its image and karma, notifies
 * OnConfirm listeners and closes.
 */
using UnityEngine.Events;
using AppSQL;

public class RegulationAdderModal : ModalView
{
	/// <summary>
	/// Assigned in Start; AddNewRule uses it for the cap check and for storing the new regulation.
	/// </summary>
	private Regulations rules;

	private string ruleName = string.Empty;
	private string ruleDescription = string.Empty;
	private int ruleCategory = 0;
	private TextureImage theImage;
	private int ruleKarma = 0;
	private UnityEvent confirmEvent = new UnityEvent();

	private void Start()
	{
		rules = new Regulations(RegulationSource.Regulations);
		// Example: regulationLimit 20 and 19 stored regulations builds the form; 20 shows the
		// notice. The pro version always gets the form.
		if(GetConfig().proVersion || rules.Count < GetEngine().GetConfig().regulationLimit)
		{
			AddNewRule();
		}
		else
		{
			AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.REGULATION, rules.Count, GetEngine().GetConfig().regulationLimit));
			AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public void AddNewRule()
	{
		Image downloadedImage = new Image(this.theImage);
		// Checked again here; a failure opens a separate limit modal on top, and its Back button
		// closes only that modal.
		if(GetConfig().proVersion || rules.Count < GetEngine().GetConfig().regulationLimit)
		{
			AddView<IconTextView>().SetIcon(AppIcon.RULES).SetText(_.CREATE(_.REGULATION));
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
					// Subcategory names lose each part up to a colon, each replaced by four
					// spaces, and gain four more, so "Work:Desk" shows as eight spaces then
					// "Desk".
					category.AddOption(c.ID, _.Colorize(c.Color, "    " + System.Text.RegularExpressions.Regex.Replace(c.Name, @".*?\:", "    ")));
				}
			}
			category.SetValue(ruleCategory);

			InputView karma = AddView<InputView>().SetDescription(_.KARMA).SetValidation(UnityEngine.UI.InputField.CharacterValidation.Integer).SetValue(ruleKarma.ToString());
			// Eight characters allow at most 99999999, or -9999999 with a sign, both within int
			// range.
			karma.inputComponent.characterLimit = 8;

			AddView<SpriteButtonView>().SetText(_.DOWNLOADED_IMAGE).SetSprite(downloadedImage.GetSmallImage());

			AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() => { Close(); }).OnClickRightButton(() =>
				{
					// A name under three characters, such as "ab", shows an error and returns
					// early, leaving the form open.
					if(name.GetValue().Length < 3)
					{
						NotifyError(_.TOO_SHORT(_.NAME));
						return;
					}
					Regulation r = new Regulation();
					// Option 0 ("none") leaves the regulation without a category.
					if(category.GetValue() != 0) r.Category = new Category(category.GetValue());
					r.Name = name.GetValue();
					r.Description = desc.GetValue();
					new Images().Add(downloadedImage);
					r.Image = downloadedImage;
					r.Karma = Parse(karma.GetValue());
					rules.Add(r);
					NotifyRegular(_.ADDED(_.REGULATION));
					GetEngine().SendAnalytics("NewRegulation", r.Name);
					// Listeners run after the regulation is stored and before the modal closes.
					confirmEvent.Invoke();
					Close();
				});
		}
		else
		{
			ModalView limitModal = AddModal<ModalView>();
			limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.REGULATION, rules.Count, GetEngine().GetConfig().regulationLimit));
			limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => { limitModal.Close(); }).OnClickRightButton(() => { GetEngine().GetAppLimits().BuyPremium(); });
		}
	}

	public RegulationAdderModal SetName(string value)
	{
		this.ruleName = value;
		return this;
	}

	public RegulationAdderModal SetDescription(string value)
	{
		this.ruleDescription = value;
		return this;
	}

	public RegulationAdderModal SetCategory(int value)
	{
		this.ruleCategory = value;
		return this;
	}

	public RegulationAdderModal SetTextureImage(TextureImage img)
	{
		this.theImage = img;
		return this;
	}

	public RegulationAdderModal SetKarma(int value)
	{
		this.ruleKarma = value;
		return this;
	}

	/// <summary>
	/// Category and image are not copied from the item; they keep any value set earlier.
	/// </summary>
	public RegulationAdderModal SetInfo(DBItem item)
	{
		SetName(item.name);
		SetDescription(item.description);
		SetKarma(item.karma);

		return this;
	}

	public RegulationAdderModal OnConfirm(UnityAction eventHandler)
	{
		confirmEvent.AddListener(eventHandler);
		return this;
	}
}
