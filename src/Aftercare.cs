/*
 * Builds the end-of-session screen with a locked date, a free-text note and a numeric rating, then
 * offers to save and exit or to exit only. Saving serializes the current session with these three
 * fields, moves the session's karma onto the profile and resets the temporary data. Both buttons
 * rebuild the navigation stack as main menu, profiles list, then profile page.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class Aftercare : Controller
{
	/**
	 * Aftercare constructor.
	 */
	public Aftercare()
	{
		
	}
	
	/**
	 * Called before first update.
	 */
	private void Start()
	{
		GetEngine().SendAnalytics("Aftercare", string.Empty);
		
		GetEngine().SetTitle(_.AFTERCARE);

		// The date comes from the device clock in day.month.year form and both of its components
		// are disabled, so the user can't edit it.
		InputView date = AddView<InputView>().SetValue(DateTime.Now.ToString("dd.MM.yyyy"));
		date.buttonComponent.interactable = false;
		date.inputComponent.interactable = false;
		
		TextareaView note = AddView<TextareaView>().SetDescription(_.NOTE);
		
		InputView rating = AddView<InputView>().SetDescription(_.RATING).SetValidation(InputField.CharacterValidation.Integer);
		// Integer validation plus a two-character limit allows at most two digits, or a sign and
		// one digit, such as "10" or "-5".
		rating.inputComponent.characterLimit = 2;
		
		AddView<TextView>().SetText(string.Empty);
		
		
		AddView<SplitButtonView>().SetLeftText(_.EXITSAVE).SetRightText(_.EXITONLY)
					.OnClickLeftButton(delegate(){
                    AppSQL.SerialSession session = AppSQL.TempData.encodeCurrentSession();
                    session.date = date.GetValue();
                    session.note = note.GetValue();
                    session.rating = Parse(rating.GetValue());
                    AppSQL.TempData.SaveSerial(session);
                    // Session karma goes to the profile only on save; leaving without saving drops
                    // it. A saved session is over, so the profile offers no Continue for it.
                    AppSQL.TempData.profile.Karma += AppSQL.TempData.tempKarma;
                    AppSQL.TempData.Reset();
                    ResetToController<MainMenu>()
                                .ChangeController<ProfilesController>()
                                .ChangeController<ProfileController>();
                    })
				.OnClickRightButton(delegate(){
                ResetToController<MainMenu>()
                                .ChangeController<ProfilesController>()
                                .ChangeController<ProfileController>();
                });
		// The key is added only once; later visits find it present and leave settings unchanged.
		if (!GetEngine().settings.ContainsKey("SeenAftercare"))
		{
			GetEngine().settings.Add("SeenAftercare", true);
		}

	}
}
