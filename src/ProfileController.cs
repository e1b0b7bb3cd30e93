/*
 * Shows the page for the profile held in the shared temporary data. It draws a header with the
 * profile's name, gender and role, image, yellow and red words and karma. Below the header are
 * buttons to start or continue a session, list past sessions, change karma, open regulations,
 * choose soft and hard limits and edit the note. The handlers write straight to the shared profile
 * object captured at Start as curProf. Leaving the page goes through ChangeController, or through
 * ResetToController, which rebuilds the stack from the main menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ProfileController : Controller
{
	
	/**
	 * ProfileController constructor.
	 */
	public ProfileController()
	{
		
	}
	
	/**
	 * Called before first update.
	 */
	public void Start()
	{
		GetEngine().SendAnalytics("Profile", string.Empty);
		GetEngine().GetAdManager().TryInterstitial();
		
		AppSQL.Profile curProf = AppSQL.TempData.profile;
		
		GetEngine().SetTitle(_.PROFILE + " » " + curProf.Name);
		
		AddView<ProfileView>().SetName(curProf.Name)
									.SetDesc(_.GENDER(curProf.Gender) + " / " + _.ROLETYPE(curProf.Role))
									.SetImage(curProf.Image)
									.SetYellow(curProf.YellowWord)
									.SetRed(curProf.RedWord)
									.SetKarma(curProf.Karma);
		AddView<TextView>().SetText(string.Empty);
		
		// Clears the temporary session data before a location is chosen, so nothing from an
		// unfinished session carries into the new one.
		AddView<IconButtonView>().SetIcon(AppIcon.SESSION).SetText(_.NEW(_.SESSION)).OnClick(delegate(){
				AppSQL.TempData.Reset();
				ChangeController<SelectLocation>();
		});
		// Continue appears only while the temporary data still holds a location whose DBID is not
		// AppSQL.NULL, which is no longer the case after a save or a reset.
		if (!(AppSQL.TempData.location.DBID is AppSQL.NULL))
		{
			AddView<IconButtonView>().SetIcon(AppIcon.SESSION).SetText(_.CONTINUE(_.SESSION)).OnClick(delegate(){
					ChangeController<PlanRules>();
			});

		}
		
		
		AddView<IconButtonView>().SetIcon(AppIcon.HISTORY).SetText(_.SESSION_HISTORY).OnClick(delegate(){
               SessionHistory();
     	});
		
		AddView<IconButtonView>().SetIcon(AppIcon.KARMA).SetText(_.KARMA).OnClick(delegate(){
				
				// When tours are enabled, the karma tour is shown on the first click only, because
				// the settings key is added right after it.
				if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Karma"))
				{
					Tour(_.TOUR_KARMA);
					GetEngine().settings.Add("Tour_Karma", true);
				}
				
				ModalView modal = AddModal<ModalView>();
				
				// The graph view is kept in a variable so the modify button can feed it data again
				// and redraw it in place after each change.
				GraphView graphView = modal.AddView<GraphView>().DrawData(curProf.KarmaData);
				modal.AddView<TextView>().SetText(string.Empty);
				
				HorizontalLayoutView hl = modal.AddView<HorizontalLayoutView>();
				
				InputView inp = hl.AddView<InputView>().SetValidation(InputField.CharacterValidation.Integer).SetDescription(_.MODIFY(_.KARMA) + "...");
				
				hl.AddView<ButtonView>().SetText(_.MODIFY(_.KARMA)).OnClick(delegate() {
					// An empty field, a lone "-" (which passes integer validation) or a value
					// beyond Int32 is skipped.
					int change;
					if (int.TryParse(inp.GetValue(), out change))
					{
						// For example, entering -3 with karma 10 leaves 7, and the graph is then
						// drawn again from the profile's KarmaData.
						AppSQL.TempData.profile.Karma += change;
						graphView.DrawData(curProf.KarmaData);
						graphView.Redraw();
					}
				});
				
				modal.AddView<TextView>().SetText(string.Empty);
				// Both the close button and the overridden back button rebuild the whole
				// controller, so the header shows the changed karma.
				modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){RefreshController();});
				GetEngine().OverrideBackButton(delegate(){RefreshController();});
		});

		
		
		AddView<IconButtonView>().SetIcon(AppIcon.REGULATIONS).SetText(_.REGULATION.S).OnClick(delegate(){
               	ChangeController<RulesController>();
     	});
		
		AddView<IconButtonView>().SetIcon(AppIcon.SOFT_LIMITS).SetText(_.SOFT_LIMIT.S).OnClick(delegate(){
				if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Limits"))
				{
					Tour(_.TOUR_LIMITS);
					GetEngine().settings.Add("Tour_Limits", true);
				}
			// Limits are chosen from all stored actions. When there are none, a modal instead
			// offers a shortcut to the content screen.
			AppSQL.Actions actions = new AppSQL.Actions(AppSQL.ActionSource.Actions);
			if (actions.Count != 0)
			{
                Dictionary<AppSQL.Action, bool> changedActions = new Dictionary<AppSQL.Action, bool>();
					
					AppSQL.Actions curActions = curProf.SoftLimits;
					// The chooser collects toggles into changedActions and receives the hard
					// limits as its ignored set. The collected changes are applied to the
					// soft-limit list only in the confirm callback.
					AddModal<ActionsChooser>().SetTitle(_.CHOOSE(_.SOFT_LIMIT).S).SetAll(actions).SetChosen(curActions).SetIgnored(curProf.HardLimits).SetDict(changedActions).OnConfirm(delegate(){
                		curActions.Update(changedActions);
					});
			}
			else
			{
				ModalView modal = AddModal<ModalView>();
					
					modal.AddView<IconTextView>().SetIcon(AppIcon.SOFT_LIMITS).SetText(_.SOFT_LIMIT.S).SetAlign(TextAnchor.MiddleCenter);
					
					PanelView v = modal.AddView<PanelView>();
					
					v.AddView<TextView>().SetText(_.EMPTY(_.ACTION).S);
					v.AddView<TextView>().SetText(_.GOTO(_.CONTENT.L).S);
					v.AddView<TextView>();
					v.AddView<ActionButtonView>().SetIcon(AppIcon.CONTENT).OnClick(delegate(){
							ResetToController<MainMenu>()
							   .ChangeController<ContentOverview>();
					});
					
					modal.AddView<TextView>();
            		modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){modal.Close();});
			}
		});
		
		// Mirrors the soft-limit flow with the roles swapped. Both limit buttons share the
		// Tour_Limits key, so the limits tour appears once for either button.
		AddView<IconButtonView>().SetIcon(AppIcon.HARD_LIMITS).SetText(_.HARD_LIMIT.S).OnClick(delegate(){
				if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Limits"))
				{
					Tour(_.TOUR_LIMITS);
					GetEngine().settings.Add("Tour_Limits", true);
				}
			AppSQL.Actions actions = new AppSQL.Actions(AppSQL.ActionSource.Actions);
			if (actions.Count != 0)
			{
				Dictionary<AppSQL.Action, bool> changedActions = new Dictionary<AppSQL.Action, bool>();
					
					AppSQL.Actions curActions = curProf.HardLimits;
					AddModal<ActionsChooser>().SetTitle(_.CHOOSE(_.HARD_LIMIT).S).SetAll(actions).SetChosen(curActions).SetIgnored(curProf.SoftLimits).SetDict(changedActions).OnConfirm(delegate(){
                		curActions.Update(changedActions);
					});
			}
			else
			{
				ModalView modal = AddModal<ModalView>();
					
					modal.AddView<IconTextView>().SetIcon(AppIcon.HARD_LIMITS).SetText(_.HARD_LIMIT.S).SetAlign(TextAnchor.MiddleCenter);
					
					PanelView v = modal.AddView<PanelView>();
					
					v.AddView<TextView>().SetText(_.EMPTY(_.ACTION).S);
					v.AddView<TextView>().SetText(_.GOTO(_.CONTENT).S);
					v.AddView<TextView>();
					modal.AddView<ActionButtonView>().SetIcon(AppIcon.CONTENT).OnClick(delegate(){
							ResetToController<MainMenu>()
							   .ChangeController<ContentOverview>();
					});

					modal.AddView<TextView>();
            		modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){modal.Close();});
			}
		});
		
		AddView<IconButtonView>().SetIcon(AppIcon.NOTE).SetText(_.NOTE.S).OnClick(delegate(){
				
				ModalView modal = AddModal<ModalView>();
				
				modal.AddView<IconTextView>().SetIcon(AppIcon.NOTE).SetText(_.NOTE.S);
				
				TextareaView note = modal.AddView<TextareaView>().SetValue(curProf.Note);
				note.inputComponent.GetComponent<LayoutElement>().minHeight = 250;
				
				modal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT)
					.OnClickLeftButton(delegate(){modal.Close();})
					.OnClickRightButton(delegate(){
							// The note is written back only on Accept; Cancel closes the modal and
							// leaves the note unchanged.
							curProf.Note = note.GetValue();
							modal.Close();
					});

		});

	}
	
	/// <summary>
	/// Lists saved sessions newest first by walking the history from its end. limitHistory counts
	/// every entry visited, so only the 50 newest get rows; with 70 entries, indices 69 down to 20
	/// are shown.
	/// </summary>
	private void SessionHistory()
	{
		ModalView modalSessionHistory = AddModal<ModalView>();
		int limitHistory = 0;
		modalSessionHistory.AddView<IconTextView>().SetIcon(AppIcon.HISTORY).SetText(_.HISTORY);
		for (int i = AppSQL.TempData.serial.history.Count -1 ; i >= 0; i--)
		{
			if (limitHistory++ < 50)
			{
				AppSQL.SerialSession session = AppSQL.TempData.serial.history[i];
				AppSQL.Location location = new AppSQL.Location(session.location.ID);
				modalSessionHistory.AddView<ListItemView>().SetImage(location.Image).SetTitle("[" + session.rating + "] " + session.date).SetDescription(session.note).OnClick(delegate(){
						// Reloads the tapped session into the temporary data, then builds the
						// stack as main menu, profiles, profile and PlanRules, so going back
						// returns to this profile page.
						AppSQL.TempData.ReloadSession(session);
						ResetToController<MainMenu>()
								.ChangeController<ProfilesController>()
								.ChangeController<ProfileController>()
								.ChangeController<PlanRules>();
				});
			}
		}
		modalSessionHistory.AddView<TextView>().SetText(string.Empty);
		modalSessionHistory.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){modalSessionHistory.Close();});
		return;
	}
}
