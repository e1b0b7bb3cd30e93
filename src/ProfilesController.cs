/*
 * Lists every stored profile and handles creating and editing profiles through modal forms.
 * Tapping a row stores that profile as the current one in the shared temporary data, loads its
 * serialized sessions and opens the profile page. A long press opens a context modal whose edit
 * action leads to EditProfile. The profiles field is filled in Start and then read by
 * AddNewProfile and by both name checks, so those calls depend on Start having run. Create and
 * edit apply the same validation: a name of at least three characters that no other profile
 * already uses.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class ProfilesController : Controller
{
	/// <summary>
	/// Loaded once in Start; AddNewProfile appends to it and the name checks scan it.
	/// </summary>
	private AppSQL.Profiles profiles;
	
	/**
	 * ProfilesController constructor.
	 */
	public ProfilesController()
	{
		
	}
	
	/**
	 * Called before first update.
	 */
	private void Start()
	{
		GetEngine().GetAdManager().TryInterstitial();
		GetEngine().SetTitle(_.PROFILE.S);
		if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Profiles"))
		{
			Tour(_.TOUR_PROFILES);
			GetEngine().settings.Add("Tour_Profiles", true);
		}
		
		profiles = new AppSQL.Profiles(AppSQL.ProfileSource.Profiles);
		foreach (AppSQL.Profile profile in profiles)
		{
			// Each delegate below captures curProfile, the profile of its own row.
			AppSQL.Profile curProfile = profile;
			AddView<ListItemView>().SetImage(curProfile.Image)
								   .SetTitle(curProfile.Name)
								   .SetDescription(_.GENDER(curProfile.Gender) + " / " + _.ROLETYPE(curProfile.Role))
								   .OnClick(delegate(){
										AppSQL.TempData.profile = curProfile;
										AppSQL.TempData.LoadSerial();
   		                                ChangeController<ProfileController>();
   		                           }).OnLongPress(delegate(){AddModal<ProfileContextModal>().SetContext(curProfile)
                                    .OnEdit(delegate(){EditProfile(curProfile);});});
		}

		
		// With no profiles, the page shows an inline prompt and an add button; otherwise the add
		// button floats in the engine's action holder.
		if (profiles.Count == 0)
		{
			AddView<TextView>().SetText(_.EMPTY(_.PROFILE));
			AddView<TextView>().SetText(_.CREATE_REQUEST);
			AddView<ActionButtonView>().SetIcon(AppIcon.ADD).OnClick(delegate(){AddNewProfile();});
		}
		else
		{
			GetEngine().GetActionHolder().AddView<FloatView>();
			GetEngine().GetActionHolder().AddView<ActionButtonView>()
										.SetIcon(AppIcon.ADD)
										.OnClick(delegate(){AddNewProfile();});
		}
		
	}
	
	public void EditProfile(AppSQL.Profile profile)
	{
		// Stays null unless an image is picked, in which case Accept keeps the profile's existing
		// image.
		AppSQL.Image selectedImage = null;
		ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();

			modal.AddView<TextView>().SetText(_.EDIT(_.PROFILE));

			InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(profile.Name);
			HorizontalLayoutView hl = modal.AddView<HorizontalLayoutView>();
			DropdownView gender = hl.AddView<DropdownView>();
			AppSQL.Profile.LoadGenderTypes(gender);
			// Dropdown indices are the enum values cast to int and are cast back on Accept, so the
			// option order from the Load helpers has to match the enum order.
			gender.SetValue((int) profile.Gender);
			DropdownView role = hl.AddView<DropdownView>();
			AppSQL.Profile.LoadRoleTypes(role);
			role.SetValue((int) profile.Role);
			DropdownView orientation = modal.AddView<DropdownView>();
			AppSQL.Profile.LoadOrientationTypes(orientation);
			orientation.SetValue((int) profile.Orientation);
			HorizontalLayoutView hl2 = modal.AddView<HorizontalLayoutView>();
			InputView yellow = hl2.AddView<InputView>().SetDescription(_.YELLOW_WORD).SetValue(profile.YellowWord);
			InputView red = hl2.AddView<InputView>().SetDescription(_.RED_WORD).SetValue(profile.RedWord);
			SpriteButtonView imageView = modal.AddView<SpriteButtonView>().SetText(profile.Image.Name).SetSprite(profile.Image.GetSmallImage());
			imageView.OnClick(delegate(){
				AddModal<SpriteChooserModal>().OnImageSelected(delegate(AppSQL.Image image){imageView.SetSprite(image.GetSmallImage());imageView.SetText(image.Name); selectedImage = image;});
			});
			modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT)
					.OnClickLeftButton(delegate(){modal.Close();})
				.OnClickRightButton(delegate(){
				// The length check runs before the duplicate check. The profile is changed only
				// when both pass; on an error the modal stays open.
				if (name.GetValue().Length < 3)
				{
					NotifyError(_.TOO_SHORT(_.NAME));
				}
				else if (!NameEditValid(name.GetValue(), profile))
				{
					NotifyError(_.EXISTS_ALREADY(_.PROFILE, name.GetValue()));
				}
				else
				{
					profile.Name = name.GetValue();
					profile.Gender = (AppSQL.GenderType) gender.GetValue();
					profile.Role = (AppSQL.RoleType) role.GetValue();
					profile.Orientation = (AppSQL.OrientationType) orientation.GetValue();
					profile.YellowWord = yellow.GetValue();
					profile.RedWord = red.GetValue();
					if (selectedImage != null)
					{
						profile.Image = selectedImage;
					}
					// RefreshController rebuilds the list so the edited name and image appear.
					modal.Close(); GetEngine().RefreshController();
				}
			});

                                    
	}
	
	public void AddNewProfile()
	{
		// For example, with a profile limit of 3 and 3 profiles, a non-pro user gets the limit
		// modal with a buy-premium button instead of the form.
		if (GetConfig().proVersion || profiles.Count < GetConfig().profileLimit)
		{
			// Starts as a fresh Image, so a profile created without picking one still gets a
			// non-null Image.
			AppSQL.Image selectedImage = new AppSQL.Image();
			ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();

			modal.AddView<TextView>().SetText(_.CREATE(_.PROFILE));

			InputView name = modal.AddView<InputView>().SetDescription(_.NAME);
			HorizontalLayoutView hl = modal.AddView<HorizontalLayoutView>();
			DropdownView gender = hl.AddView<DropdownView>();
			AppSQL.Profile.LoadGenderTypes(gender);
			gender.SetValue(0);
			DropdownView role = hl.AddView<DropdownView>();
			AppSQL.Profile.LoadRoleTypes(role);
			role.SetValue(0);
			DropdownView orientation = modal.AddView<DropdownView>();
			AppSQL.Profile.LoadOrientationTypes(orientation);
			orientation.SetValue(0);
			HorizontalLayoutView hl2 = modal.AddView<HorizontalLayoutView>();
			InputView yellow = hl2.AddView<InputView>().SetDescription(_.YELLOW_WORD);
			InputView red = hl2.AddView<InputView>().SetDescription(_.RED_WORD);
			
			SpriteButtonView imageView = modal.AddView<SpriteButtonView>().SetText(_.EMPTY(_.IMAGE));
			imageView.OnClick(delegate(){
				AddModal<SpriteChooserModal>().OnImageSelected(delegate(AppSQL.Image image){imageView.SetSprite(image.GetSmallImage());imageView.SetText(image.Name); selectedImage = image;});
			});
			modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT)
					.OnClickLeftButton(delegate(){modal.Close();})
				.OnClickRightButton(delegate(){
				if (name.GetValue().Length < 3)
				{
					NotifyError(_.TOO_SHORT(_.NAME));
				}
				else if (!NameAddValid(name.GetValue()))
				{
					NotifyError(_.EXISTS_ALREADY(_.PROFILE, name.GetValue()));
				}
				else
				{
					AppSQL.Profile profile = new AppSQL.Profile();
					profile.Name = name.GetValue();
					profile.Gender = (AppSQL.GenderType) gender.GetValue();
					profile.Role = (AppSQL.RoleType) role.GetValue();
					profile.Orientation = (AppSQL.OrientationType) orientation.GetValue();
					profile.YellowWord = yellow.GetValue();
					profile.RedWord = red.GetValue();
					profile.Image = selectedImage;
					// The new profile is added to the loaded collection, and RefreshController
					// then rebuilds the list.
					profiles.Add(profile);
					
					modal.Close();
					GetEngine().SendAnalytics("NewProfile", string.Empty);
					GetEngine().RefreshController();
				}
			});

		}
		else
		{
			ModalView modal = AddModal<ModalView>();
			modal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
			modal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.PROFILE, profiles.Count, GetEngine().GetConfig().profileLimit).S);
			modal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM)
					.OnClickLeftButton(delegate(){modal.Close();})
					.OnClickRightButton(delegate(){GetEngine().GetAppLimits().BuyPremium();});
		}
	}
	
	/// <summary>
	/// string.Equals is an exact, case-sensitive match, so "Abc" passes when "abc" exists.
	/// </summary>
	private bool NameAddValid(string name)
	{
		foreach (AppSQL.Profile profile in profiles)
		{
			if (profile.Name.Equals(name))
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Same scan, except the profile being edited is skipped, so keeping its own name passes.
	/// </summary>
	private bool NameEditValid(string name, AppSQL.Profile current)
	{
		foreach (AppSQL.Profile profile in profiles)
		{
			if (profile.Name.Equals(name) && current != profile)
			{
				return false;
			}
		}
		return true;
	}
}
