/*
 * Tests drive the app by its text commands (Player.Command, Boot.Commands) and check the rendered
 * screen text plus TempData state through a whole session: choosing a location, adding and
 * settling rules, playing positions and actions, karma, aftercare saving and restoring from
 * history. Each test starts from Seed, which calls Boot.Fresh and builds its own content. Session,
 * Open and Choose build on each other to reach a screen. Shows and Lacks do substring checks on
 * Player.Screen. The randomize test swaps the static Randomize.Int hook and restores it in
 * finally.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using AppSQL;
using UnityEngine;
using Action = AppSQL.Action;
using Xunit;

public class SessionTest {

	/// <summary>
	/// Content through the program's own AppSQL classes: Bedroom has the rope, Garden no toy (so it
	/// filters nothing); a rule, a position and an action each need the chain; Kneel offers Spank
	/// (3 times, punishment), Still (2 seconds, reward), Blindfold (soft limit), Forbidden (hard
	/// limit) and Chain act. Then opens the profile Alex.
	/// </summary>
	static void Seed() {
		Boot.Fresh();
		Tool rope = NewTool("Rope"), chain = NewTool("Chain");
		Location bedroom = new Location(), garden = new Location();
		bedroom.Name = "Bedroom";
		garden.Name = "Garden";
		new Locations(LocationSource.Locations).Add(bedroom);
		new Locations(LocationSource.Locations).Add(garden);
		bedroom.Tools.Add(rope);

		Rules rules = new Rules(RuleSource.Rules);
		NewRule(rules, "Silence", 5, -7);
		NewRule(rules, "Chain rule", 1, -1).Tools.Add(chain);

		Positions positions = new Positions(PositionSource.Positions);
		Position kneel = NewPosition(positions, "Kneel");
		NewPosition(positions, "Tied").Tools.Add(rope);
		NewPosition(positions, "Chained").Tools.Add(chain);

		Profile alex = new Profile();
		alex.Name = "Alex";
		alex.Karma = 40;
		new Profiles(ProfileSource.Profiles).Add(alex);

		Actions actions = kneel.Actions;
		NewAction(actions, "Spank", ActionType.Times, 3, -10);
		NewAction(actions, "Still", ActionType.Seconds, 2, 4);
		alex.SoftLimits.Add(NewAction(actions, "Blindfold", ActionType.None, 0, 2));
		alex.HardLimits.Add(NewAction(actions, "Forbidden", ActionType.None, 0, 1));
		NewAction(actions, "Chain act", ActionType.None, 0, 1).Tools.Add(chain);

		// Clicking Profiles and then Alex leaves every seeded test on Alex's profile screen, where
		// "New session" is clickable.
		Player.Command("click Profiles");
		Player.Command("click Alex");
	}

	static Tool NewTool(string name) {
		Tool tool = new Tool();
		tool.Name = name;
		new Tools(ToolSource.Tools).Add(tool);
		return tool;
	}

	static Rule NewRule(Rules rules, string name, int good, int bad) {
		Rule rule = new Rule();
		rule.Name = name;
		rule.GoodKarma = good;
		rule.BadKarma = bad;
		rules.Add(rule);
		return rule;
	}

	static Position NewPosition(Positions positions, string name) {
		Position position = new Position();
		position.Name = name;
		positions.Add(position);
		return position;
	}

	static Action NewAction(Actions actions, string name, ActionType type, int value, int karma) {
		Action action = new Action();
		action.Name = name;
		action.Type = type;
		action.Value = value;
		action.Karma = karma;
		actions.Add(action);
		return action;
	}

	/// <summary>Seeds, opens Alex's new session and picks the location.</summary>
	static void Session(string location) {
		Seed();
		Boot.Commands("click New session", "click " + location);
	}

	/// <summary>Opens a chooser and unfolds its group (groups start collapsed).</summary>
	static void Open(string opener) {
		Boot.Commands("click " + opener, "click [category] None");
	}

	/// <summary>Opens a chooser, unfolds its group, checks the items and accepts.</summary>
	static void Choose(string opener, params string[] items) {
		Open(opener);
		Boot.Commands(items);
		Player.Command("click Accept");
	}

	/// <summary>
	/// The whole screen is searched for each text as a plain substring, so a text can match inside
	/// a longer label. A failing assertion prints the full screen.
	/// </summary>
	static void Shows(params string[] texts) {
		string screen = Player.Screen();
		foreach (string text in texts) {
			Assert.True(screen.Contains(text), text + " not on\n" + screen);
		}
	}

	static void Lacks(params string[] texts) {
		string screen = Player.Screen();
		foreach (string text in texts) {
			Assert.False(screen.Contains(text), text + " on\n" + screen);
		}
	}

	/// <summary>Taps the notification (the last element) to show the next queued one.</summary>
	static void NextNotification(int times) {
		for (int i = 0; i < times; i++) {
			// The count of lines that start with "[n]" is used as the element number to click, so
			// the last numbered element is tapped. For example, five numbered lines give "click
			// 5".
			Player.Command("click " + Regex.Matches(Player.Screen(), @"(?m)^\[\d+\]").Count);
		}
	}

	[Fact]
	public void NewSessionPicksALocationAndBackTwiceResetsIt() {
		Seed();
		Player.Command("click New session");
		Shows("Start new session » Choose location", "(Bedroom)", "(Garden)");
		// The tour waits behind the four of the profiles screen.
		NextNotification(4);
		Shows("This is where you start your Session");
		NextNotification(3);
		Player.Command("click Garden");
		// A location click leads straight to planning at the profile's karma of 40, with no rules
		// yet.
		Shows("Session » Planing", "Karma: 40", "(Garden)", "No rules chosen yet", "[positions] Start session", "End session?");
		Player.Command("back");
		// The first back only warns. The second back leaves, and the location ID must be 0 again,
		// so no session is offered to continue.
		Shows("This will reset the session. Tap the back button again to leave.", "Session » Planing");
		Player.Command("back");
		Shows("Profile » Alex");
		Lacks("Continue session");
		Assert.Equal(0, TempData.location.ID);
	}

	[Fact]
	public void WithoutLocationsThereIsNothingToStart() {
		Boot.Fresh();
		Profile alex = new Profile();
		alex.Name = "Alex";
		new Profiles(ProfileSource.Profiles).Add(alex);
		// Alex is seeded with no locations, so the session screen offers a jump to the locations
		// content instead.
		Boot.Commands("Profiles", "Alex", "New session");
		Shows("You have no locations", "Please add one", "[locations] Go to location");
		Player.Command("click Go to location");
		Shows("Content » Locations");
	}

	[Fact]
	public void RulesAreAddedAndSettled() {
		Session("Bedroom");
		Choose("rule at this location", "Silence");
		// The rule is rendered with its bad karma, then its good karma on the next line.
		Shows("(Silence -7\n5)");
		Player.Command("click Silence");
		Shows("Succeded rule", "Failed rule", "Remove without outcome");
		Player.Command("click Remove without outcome");
		// Removing without an outcome leaves karma at 40 and empties tempRules.
		Shows("No rules chosen yet", "Karma: 40");
		Assert.Empty(TempData.tempRules);
	}

	[Fact]
	public void RandomizeAddsRulesPositionsAndActions() {
		// The original hook is kept so the finally block can put it back, even if an assertion
		// fails.
		System.Func<int, int> old = Randomize.Int;
		// Returning max - 1 selects the last candidate. The asserted order is Chain rule, then
		// Silence, and the third click finds no rule left, which "You have no rules" shows.
		Randomize.Int = max => max - 1;
		try {
			Session("Garden");
			Boot.Commands("[session-rules] Randomize", "[session-rules] Randomize", "[session-rules] Randomize");
			Assert.Equal(new[] { "Chain rule", "Silence" }, TempData.tempRules.ConvertAll(rule => rule.Name));
			Shows("You have no rules");
			// Returning 0 selects the first candidate, which the assertions expect to be Kneel and
			// Spank.
			Randomize.Int = max => 0;
			Boot.Commands("[positions] Randomize", "[actions] Randomize");
			Assert.Equal("Kneel", TempData.positions[0].position.Name);
			Assert.Equal("Spank", TempData.positions[0].actions[0].Name);
		} finally {
			Randomize.Int = old;
		}
	}

	[Fact]
	public void PositionsAndActionsArePlayed() {
		Session("Bedroom");
		Choose("Start session", "Kneel");
		Choose("New action", "Spank", "Still", "Blindfold");
		// Spank is a Times action and shows one bar per remaining repetition (3). Still is a
		// Seconds action. The soft limit Blindfold is marked with [soft-limits].
		Shows("(Spank -10)", "|||  (3)", "(Still 4)", "2 Seconds", "([soft-limits] Blindfold 2)");
		Boot.Commands("Spank", "Spank", "Still");
		// Two Spank clicks take the count from 3 to 1, and clicking Still starts its 2 second
		// countdown.
		Shows("|  (1)", "00:00:02");
		Boot.Commands("wait 2.2");
		Shows("00:00:00");
		Choose("New position", "Tied");
		Shows("(Kneel)", "(Tied)", "|  (1)", "00:00:00");
		// Choosing a new position closes the previous one and opens the new one, while Kneel keeps
		// its count and timer.
		Assert.False(TempData.positions[0].open);
		Assert.True(TempData.positions[1].open);
		// Splitting into 2 pieces means "New action" appears exactly once, so only the open
		// position offers it.
		Assert.Equal(2, Player.Screen().Split("New action").Length);
	}

	/// <summary>Bedroom session with Spank played and Silence failed, ended and saved as "good", 7.</summary>
	static string PlayAndSave() {
		Session("Bedroom");
		Choose("Start session", "Kneel");
		Choose("New action", "Spank");
		Choose("rule at this location", "Silence");
		Boot.Commands("Silence", "Failed rule", "End session?");
		Shows("End session?", "(No)", "(Yes)");
		Boot.Commands("Yes");
		Shows("Aftercare", "Save in history");
		// Elements 3 and 4 get the text "good" and the rating 7. Karma becomes 40 + 10 for Spank -
		// 7 for the failed Silence = 43.
		Boot.Commands("type 3 good", "type 4 7", "Save in history");
		// APP_DATA is returned so the caller can find the database files written under it.
		return Environment.GetEnvironmentVariable("APP_DATA");
	}

	[Fact]
	public void AftercareSavesKarmaAndHistory() {
		string data = PlayAndSave();
		Shows("Profile » Alex", "\n43\n");
		Lacks("Continue session");
		Assert.Equal(43, new Profile(TempData.profile.ID).Karma);
		// History is stored per profile in db/history.<profile ID>.db, and the saved rating must
		// be in it.
		Assert.Contains("\"rating\":7", File.ReadAllText(data + "/db/history." + TempData.profile.ID + ".db"));
		Player.Command("click Sessionhistory");
		// A history entry is labelled with its rating in brackets, the date as dd.MM.yyyy and its
		// text.
		Shows("[7] " + DateTime.Now.ToString("dd.MM.yyyy") + " good");
		Boot.Commands("back", "back", "back");
		Shows("Do you like this App?");
	}

	[Fact]
	public void QuitWithoutSavingLeavesTheSessionToContinue() {
		Session("Bedroom");
		Choose("Start session", "Kneel");
		Boot.Commands("End session?", "Yes", "Quit without saving", "Continue session");
		Shows("Session » Planing", "(Bedroom)", "(Kneel)");
		// Quitting without saving leaves the stored karma at 40 while the session stays open to
		// continue.
		Assert.Equal(40, new Profile(TempData.profile.ID).Karma);
	}

	[Fact]
	public void HistoryRestoresTheSession() {
		PlayAndSave();
		Boot.Commands("Sessionhistory", "good");
		// The restored session brings back location, position and action with its full count of 3
		// and the saved karma of 43, but no rules.
		Shows("Session » Planing", "(Bedroom)", "(Kneel)", "(Spank -10)", "|||  (3)", "Karma: 43", "No rules chosen yet");
		Assert.True(TempData.positions[0].open);
	}

	[Fact]
	public void OnlyItemsUsableAtTheLocationAreOffered() {
		Session("Bedroom");
		Open("rule at this location");
		Shows("Silence");
		// The Bedroom has the rope but no chain, so Chain rule, Chained and Chain act are hidden
		// there. The Garden has no tools and is expected to show them all.
		Lacks("Chain rule");
		Player.Command("back");
		Open("Start session");
		Shows("Kneel", "Tied");
		Lacks("Chained");
		Player.Command("back");
		Choose("Start session", "Kneel");
		Open("New action");
		Lacks("Chain act");
		// Three backs return to the profile, and a new Garden session is started.
		Boot.Commands("back", "back", "back", "New session", "Garden");
		Open("rule at this location");
		Shows("Silence", "Chain rule");
		Player.Command("back");
		Open("Start session");
		Shows("Kneel", "Tied", "Chained");
	}

	[Fact]
	public void HardLimitsAreNeverOffered() {
		Session("Garden");
		Choose("Start session", "Kneel");
		Open("New action");
		Shows("Spank", "Still", "Blindfold", "Chain act");
		// Forbidden is Alex's hard limit and is absent, while the soft limit Blindfold is still
		// listed.
		Lacks("Forbidden");
	}

	[Fact]
	public void KarmaFollowsRulesAndActions() {
		Session("Bedroom");
		Choose("rule at this location", "Silence");
		Boot.Commands("Silence", "Succeded rule");
		Shows("Karma: 45");
		Choose("rule at this location", "Silence");
		Boot.Commands("Silence", "Failed rule");
		// Starting from 40, succeeding Silence adds 5 to give 45, and failing it adds -7 to give
		// 38.
		Shows("Karma: 38");
		Choose("Start session", "Kneel");
		Choose("New action", "Still");
		// Choosing an action moves the shown karma by the opposite of its karma value. Still (4)
		// gives 38 - 4 = 34, and Spank (-10) gives 34 + 10 = 44.
		Shows("Karma: 34");
		Choose("New action", "Spank");
		Shows("Karma: 44");
		// tempKarma is the session's net change, 44 - 40 = 4.
		Assert.Equal(4, TempData.tempKarma);
	}
}
