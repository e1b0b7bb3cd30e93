/*
 * Shows the regulations attached to the current profile, each with its karma and a tally of its
 * history entries. The user can log, review or clear entries, remove a regulation from the profile
 * or add one from the full catalogue. Logging an entry adds the regulation's Karma to both its
 * CurrentKarma and the profile's karma, and deleting a single entry subtracts it again. The rules
 * field holds the profile's regulation collection from Start onward and is shared by every
 * handler. Most actions end in RefreshController, which rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class RulesController : Controller
{
	private AppSQL.Regulations rules;
	
	/**
	 * RulesController constructor.
	 */
	public RulesController()
	{
		
	}
	
	/**
	 * Called before first update.
	 */
	private void Start()
	{
		GetEngine().SendAnalytics("ProfileRegulations", string.Empty);
		
		GetEngine().SetTitle(_.SESSION + " » " + _.REGULATION);
		
		if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_ProfileRegulations"))
		{
			Tour(_.TOUR_PROFILE_REGULATION);
			GetEngine().settings.Add("Tour_ProfileRegulations", true);
		}

		rules = AppSQL.TempData.profile.Rules;
		
		if (rules.Count == 0)
		{
			AddView<TextView>().SetText(_.EMPTY(_.REGULATION).S);
			AddView<TextView>().SetText(_.ADD_ONE);
		}
		else
		{
			foreach(AppSQL.Regulation rule in rules)
			{
				AppSQL.Regulation curRule = rule;
				AddView<ListItemView>().SetImage(rule.Image).SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.CurrentKarma)
										.OnClick(delegate(){NewRuleHistory(curRule);}).OnLongPress(delegate(){LongPressModal(curRule);});
				// The tally shows the history count at build time and updates when the controller
				// is refreshed.
				AddView<VerticalLayoutView>().SetIndent(10).AddView<PanelView>().AddView<TallyView>().SetValue(rule.History.Count);
				AddView<TextView>();
			}

		}

		GetEngine().GetActionHolder().AddView<ActionButtonView>()
									.SetIcon(AppIcon.ADD)
									.OnClick(delegate(){
										// The add button checks the full regulation catalogue, not
										// the profile's list, and reports the empty state when no
										// regulation exists at all.
										if (new AppSQL.Regulations(AppSQL.RegulationSource.Regulations).Count > 0)
										{
											AddNewRule();
										}
										else{
											NotifyError(_.EMPTY(_.REGULATION).S);
										}
									});
		GetEngine().GetActionHolder().AddView<FloatView>();
	}
	
	private void NewRuleHistory(AppSQL.Regulation rule)
	{
		ModalView modalNewHistoryItem = AddModal<ModalView>();
		modalNewHistoryItem.AddView<TextView>().SetText(rule.Name);
		// The date shown here is for display only. The saved entry takes a fresh DateTime.Now on
		// Accept, so the two can differ by the time spent in the modal.
		InputView date = modalNewHistoryItem.AddView<InputView>().SetValue(DateTime.Now.ToString());
		date.buttonComponent.interactable = false;
		date.inputComponent.interactable = false;
		InputView note = modalNewHistoryItem.AddView<InputView>().SetDescription(_.NOTE);
		modalNewHistoryItem.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT)
				.OnClickLeftButton(delegate(){modalNewHistoryItem.Close();})
				.OnClickRightButton(delegate(){
            	AppSQL.RegulationHistory entry = new AppSQL.RegulationHistory();
                entry.Note = note.GetValue();
                entry.Date = DateTime.Now;
                new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, rule.ID, AppSQL.TempData.profile.ID).Add(entry);
                // Example: with Karma -5, CurrentKarma 0 and profile karma 20, one entry leaves
                // CurrentKarma at -5 and profile karma at 15.
                rule.CurrentKarma += rule.Karma;
                AppSQL.TempData.profile.Karma += rule.Karma;
                RefreshController();
                });
	}
	
	private void DisplayRuleHistory(AppSQL.Regulation rule)
	{
		ModalView modal = AddModal<ModalView>();
		AppSQL.RegulationHistories histories = new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, rule.ID, AppSQL.TempData.profile.ID);
		foreach (AppSQL.RegulationHistory entry in histories)
		{
			AppSQL.RegulationHistory curHist = entry;
			// Each row shows the rule's present Karma value, not an amount stored with the entry.
			ListItemView curItem = modal.AddView<ListItemView>().SetImage(rule.Image).SetTitle(entry.Date.ToString()).SetDescription(entry.Note).SetKarma(rule.Karma);
			curItem.OnLongPress(delegate(){
				ConfirmationModal confirmation = AddModal<ConfirmationModal>().SetText(_.ACCEPT);
				// Reverses one NewRuleHistory step: the entry and its row are removed, and
				// rule.Karma is taken off both the rule's CurrentKarma and the profile's karma.
				confirmation.OnConfirm(delegate(){new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, rule.ID, AppSQL.TempData.profile.ID).Remove(curHist); curItem.Remove(); rule.CurrentKarma -= rule.Karma; AppSQL.TempData.profile.Karma -= rule.Karma;confirmation.Close();});
			});
		}
		if (histories.Count == 0)
		{
			modal.AddView<TextView>().SetText(_.EMPTY(_.HISTORY));
		}
		modal.AddView<TextView>().SetText(string.Empty);
		modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){modal.Close();});
		return;
	}
	
	private void LongPressModal(AppSQL.Regulation rule)
	{
		ModalView modal = AddModal<ModalView>();

		modal.AddView<TextView>().SetText(rule.Name);
		modal.AddView<IconButtonView>().SetIcon(AppIcon.NEW_FAILURE).SetText(_.NEW(_.FAILURE)).OnClick(delegate(){NewRuleHistory(rule);});
		modal.AddView<IconButtonView>().SetIcon(AppIcon.HISTORY).SetText(_.REGULATION_HISTORY).OnClick(delegate(){DisplayRuleHistory(rule);});
		modal.AddView<IconButtonView>().SetIcon(AppIcon.RESET).SetText(_.CLEAR(_.REGULATION_HISTORY)).OnClick(delegate(){
			ConfirmationModal confirmation = AddModal<ConfirmationModal>().SetText(_.ACCEPT);
			confirmation.OnConfirm(delegate(){
				AppSQL.RegulationHistories histories = new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, rule.ID, AppSQL.TempData.profile.ID);
				// Removes entries from the front until none remain. Unlike deleting a single
				// entry, this leaves the rule's and the profile's karma unchanged.
				while (histories.Count >0)
				{
					histories.Remove(histories[0]);
				}
				RefreshController();
			});
		
		});
		modal.AddView<IconButtonView>().SetIcon(AppIcon.REMOVE).SetText(_.REMOVE_FROM(_.PROFILE)).OnClick(delegate(){
			ConfirmationModal confirmation = AddModal<ConfirmationModal>().SetText(_.ACCEPT);
			confirmation.OnConfirm(delegate(){
				// The rule leaves the profile first, and then its history for this profile is
				// removed entry by entry.
				rules.Remove(rule);
				AppSQL.RegulationHistories histories = new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, rule.ID, AppSQL.TempData.profile.ID);
				while (histories.Count >0)
				{
					histories.Remove(histories[0]);
				}
				RefreshController();
			});
		
		});
		modal.AddView<TextView>().SetText(string.Empty);
		modal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(delegate(){modal.Close();});

	}
	
	private void AddNewRule()
	{
		ModalView modalAddNewRule = AddModal<ModalView>();
		modalAddNewRule.AddView<TextView>().SetText(_.REGULATION);
		VerticalLayoutView currentLayout = null;
		AppSQL.Category currentCat = null;
		// The list is sorted by name and then by category. The loop starts a new group whenever
		// the category ID changes, so grouping relies on a category's rules being adjacent.
		AppSQL.Regulations allRules = new AppSQL.Regulations(AppSQL.RegulationSource.Regulations).SortAsc(SortType.Name).SortAsc(SortType.Category);
		foreach (AppSQL.Regulation rule in allRules)
		{
			// last points at the current group; on a category change it is set to the new layout,
			// so each category button toggles only its own group, which starts hidden.
			VerticalLayoutView last = currentLayout;
			if (currentCat == null || currentCat.ID != rule.Category.ID)
			{
				currentCat = rule.Category;
				IconButtonView catButton = modalAddNewRule.AddView<IconButtonView>().SetText(rule.Category.Name == string.Empty ? _.NONE : rule.Category.Name).SetIcon(rule.Category.Color.Colorize(AppIcon.CATEGORY));
				currentLayout = modalAddNewRule.AddView<VerticalLayoutView>().SetIndent(15);
				last = currentLayout;
				catButton.OnClick(delegate(){last.Toggle();});
				last.Hide();
			}
			AppSQL.Regulation curRule = rule;
			// Rules already on the profile are skipped, but their category heading is still drawn,
			// so a category whose rules are all attached shows an empty group.
			if (!rules.Contains(rule))
			{
				// Picking a rule adds it to the profile, sends an analytics event and rebuilds the
				// controller.
				last.AddView<ListItemView>().SetImage(rule.Image).SetTitle(rule.Name).SetDescription(rule.Description).SetKarma(rule.Karma).OnClick(delegate(){rules.Add(curRule);GetEngine().SendAnalytics("AddRuleToProfile", string.Empty);RefreshController();});
			}
		}
	}
	
}
