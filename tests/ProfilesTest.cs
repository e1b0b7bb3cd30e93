/*
 * Exercises the profiles list, a single profile and its regulations through the text screen, and
 * checks the results in the database through AppSQL. Each test boots fresh. CreateProfile fills
 * the form by offsets from the name field, and OpenAlice creates and opens the first profile,
 * which gets ID 1. Some setup writes actions, regulations and history through AppSQL directly to
 * skip screens that are not under test. Count queries tables by ProfileID to check what deletes
 * leave behind.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Profiles list, one profile (karma, note, limits) and its regulations, driven on the text screen.
/// </summary>
public class ProfilesTest {

	/// <summary>Number of the first element whose screen line contains text.</summary>
	static int Num(string text) {
		int[] found = Boot.Numbers(text);
		// Unlike Boot.Numbers, this throws with the whole screen in the message, so a failing step
		// shows what was there; the first match is used.
		if (found.Length == 0) throw new Exception("No element " + text + " on\n" + Player.Screen());
		return found[0];
	}

	/// <summary>Runs a command and returns what it printed (an exception prints "Error:").</summary>
	static string Said(string command) {
		TextWriter old = Console.Out;
		StringWriter said = new StringWriter();
		Console.SetOut(said);
		// The previous writer is restored even when the command throws.
		try { Player.Command(command); } finally { Console.SetOut(old); }
		return said.ToString();
	}

	/// <summary>Runs the command that opens a chooser, then taps its group's header (groups start collapsed).</summary>
	static void OpenChooser(string command) {
		Player.Command(command);
		Player.Command("[category] None");
	}

	static long Count(string table, int profileId) {
		// The profile ID is bound as a parameter, while the table name comes from the test's own
		// fixed list.
		return (long)new AppSQL.Query(" SELECT COUNT(*) FROM " + table + " WHERE ProfileID=@ID ").Bind("@ID", profileId).FetchScalar();
	}

	/// <summary>Fills the create form on the Profiles screen and accepts it.</summary>
	static void CreateProfile(string name, bool picture = false) {
		Player.Command("click [add]");
		// Fields are found by offset from the name input: +2 gender, +3 role, +4 orientation, and
		// +5 and +7 the two words later read back as YellowWord and RedWord.
		int n = Num("Input: <Name>");
		Player.Command("type " + n + " " + name);
		Player.Command("pick " + (n + 2) + " Female");
		Player.Command("pick " + (n + 3) + " Submissive");
		Player.Command("pick " + (n + 4) + " Bisexual");
		Player.Command("type " + (n + 5) + " Amber");
		Player.Command("type " + (n + 7) + " Stop");
		if (picture) {
			// An 8 by 8 PNG in the data folder is offered through APP_GALLERY only for the Gallery
			// command, then the variable is cleared.
			string file = Path.Combine(Environment.GetEnvironmentVariable("APP_DATA"), "pic.png");
			File.WriteAllBytes(file, new Texture2D(8, 8).EncodeToPNG());
			Environment.SetEnvironmentVariable("APP_GALLERY", file);
			Player.Command("click \"You have no image\"");
			Player.Command("Gallery");
			Environment.SetEnvironmentVariable("APP_GALLERY", null);
			// The element right after the URL element picks the gallery picture.
			Player.Command("click " + (Num("(URL)") + 1));
		}
		Player.Command("Accept");
	}

	/// <summary>Fresh start with one profile "Alice" (ID 1), opened.</summary>
	static AppSQL.Profile OpenAlice(bool picture = false) {
		Boot.Fresh();
		Player.Command("click Profiles");
		CreateProfile("Alice", picture);
		Player.Command("click Alice");
		return new AppSQL.Profile(1);
	}

	static AppSQL.Regulation AddRegulation(string name, int karma) {
		AppSQL.Regulation regulation = new AppSQL.Regulation();
		regulation.Name = name;
		regulation.Karma = karma;
		new AppSQL.Regulations().Add(regulation);
		return regulation;
	}

	[Fact]
	public void CreateProfileStoresAllFieldsAndListsIt() {
		Boot.Fresh();
		Player.Command("click Profiles");
		CreateProfile("Alice", true);
		Assert.Contains("Alice Female / Submissive", Player.Screen());
		AppSQL.Profile alice = new AppSQL.Profile(1);
		Assert.Equal(new object[] { "Alice", AppSQL.GenderType.Female, AppSQL.RoleType.Submissive, AppSQL.OrientationType.Bisexual, "Amber", "Stop" },
			new object[] { alice.Name, alice.Gender, alice.Role, alice.Orientation, alice.YellowWord, alice.RedWord });
		// A nonzero image ID shows that the picture was stored with the profile.
		Assert.NotEqual(0, alice.Image.ID);
	}

	[Fact]
	public void NameNeedsThreeCharactersAndMustBeUniqueOnCreateAndEdit() {
		Boot.Fresh();
		Player.Command("click Profiles");
		// Two characters are too short; a name needs at least three.
		CreateProfile("Al");
		Assert.Contains("(Name is too short!)", Player.Screen());
		Player.Command("click \"Name is too short!\"");
		Player.Command("Cancel");
		CreateProfile("Alice");
		CreateProfile("Alice");
		Assert.Contains("(Profile \"Alice\" exists already!)", Player.Screen());
		Player.Command("click \"exists already\"");
		Player.Command("Cancel");
		CreateProfile("Bobby");
		Player.Command("hold Bobby");
		Player.Command("[edit]");
		// Renaming to an existing name is refused just like creating one, and the stored name
		// stays unchanged.
		Player.Command("type " + Num("Input: Bobby") + " Alice");
		Player.Command("Accept");
		Assert.Contains("(Profile \"Alice\" exists already!)", Player.Screen());
		Assert.Equal("Bobby", new AppSQL.Profile(2).Name);
	}

	[Fact]
	public void FreeLimitStopsCreateAndClone() {
		Boot.Fresh();
		Player.Command("click Profiles");
		CreateProfile("Alice");
		CreateProfile("Bobby");
		Player.Command("click [add]");
		// With two profiles the free limit of 2 is reached: add shows a notice, and cloning is
		// refused too.
		Assert.Contains("You have reached the limit of profiles (2/2)", Player.Screen());
		Player.Command("Back");
		Assert.DoesNotContain("Limit reached!", Player.Screen());
		Player.Command("hold Alice");
		Player.Command("[copy]");
		Assert.Contains("Limit reached!", Player.Screen());
		Assert.Equal(2, new AppSQL.Profiles(AppSQL.ProfileSource.Profiles).Count);
	}

	[Fact]
	public void EditAndCloneThroughLongPress() {
		Boot.Fresh();
		Player.Command("click Profiles");
		CreateProfile("Alice");
		Player.Command("hold Alice");
		Player.Command("[edit]");
		Assert.Contains("Edit profile", Player.Screen());
		int n = Num("Input: Alice");
		Player.Command("type " + n + " Alicia");
		Player.Command("pick " + (n + 2) + " Male");
		Player.Command("Accept");
		Assert.Contains("Alicia Male / Submissive", Player.Screen());
		Player.Command("hold Alicia");
		Player.Command("[copy]");
		// The clone's name field is the element just before the one labelled New name.
		Player.Command("type " + (Num("(New name)") - 1) + " Robin");
		Player.Command("Clone");
		Assert.Contains("Robin Male / Submissive", Player.Screen());
		Assert.Equal("Robin", new AppSQL.Profile(2).Name);
		Assert.Equal("Alicia", new AppSQL.Profile(1).Name);
	}

	[Fact]
	public void DeleteRemovesKarmaLogLimitsAndRegulations() {
		Boot.Fresh();
		Player.Command("click Profiles");
		CreateProfile("Alice");
		AppSQL.Profile alice = new AppSQL.Profile(1);
		alice.Karma = 3;
		AppSQL.Action action = new AppSQL.Action();
		action.Name = "Spanking";
		new AppSQL.Actions().Add(action);
		alice.SoftLimits.Add(action);
		alice.Rules.Add(AddRegulation("No talking", -5));
		new AppSQL.RegulationHistories(AppSQL.RuleHistorySource.RegulationHistory, 1, 1).Add(new AppSQL.RegulationHistory());
		Player.Command("hold Alice");
		Player.Command("[delete]");
		Player.Command("Yes");
		Assert.Contains("You have no profile", Player.Screen());
		Assert.Empty(new AppSQL.Profiles(AppSQL.ProfileSource.Profiles));
		// Deleting the profile leaves no row for ID 1 in any of the four related tables.
		foreach (string table in new[] { "KarmaLog", "ProfileLimits", "ProfileRegulations", "RegulationHistory" }) {
			Assert.Equal(0, Count(table, 1));
		}
	}

	[Fact]
	public void OpenProfileShowsHeader() {
		OpenAlice(true);
		string screen = Player.Screen();
		Assert.Contains("Profile » Alice", screen);
		// The header lists picture, name, gender and role, the two words and the karma on
		// consecutive lines.
		Assert.Contains("[image 8x8]\nAlice\nFemale / Submissive\nAmber\nStop\n0\n", screen);
	}

	[Fact]
	public void KarmaIsModifiedByTypedNumberAndGraphed() {
		AppSQL.Profile alice = OpenAlice();
		Player.Command("click Karma");
		Assert.Contains("[image 400x200]", Player.Screen());
		int input = Num("(Modify karma...)") - 1;
		// +5 then -7 leaves karma at -2, and KarmaData holds the running totals 5 and -2.
		Player.Command("type " + input + " 5");
		Player.Command("Modify karma");
		Player.Command("type " + input + " -7");
		Player.Command("Modify karma");
		Player.Command("[close]");
		Assert.Contains("Stop\n-2\n", Player.Screen());
		Assert.Equal(new float[] { 5, -2 }, new AppSQL.Profile(1).KarmaData);
	}

	[Fact]
	public void KarmaSkipsEmptyDashAndTooLargeNumbers() {
		OpenAlice();
		Player.Command("click Karma");
		int input = Num("(Modify karma...)") - 1;
		// A lone dash, a number too large and an empty input are each skipped without printing
		// Error and without recording karma.
		foreach (string bad in new[] { "-", "99999999999", "" }) {
			Player.Command("type " + input + " " + bad);
			Assert.DoesNotContain("Error", Said("Modify karma"));
		}
		Player.Command("back");
		Assert.Empty(new AppSQL.Profile(1).KarmaData);
		Assert.Contains("[karma] Karma", Player.Screen());
	}

	[Fact]
	public void NoteIsKeptOnAcceptOnly() {
		OpenAlice();
		Player.Command("[note]");
		Player.Command("type " + Num("Input: <>") + " Likes tea");
		Player.Command("Accept");
		Player.Command("[note]");
		Assert.Contains("Input: Likes tea", Player.Screen());
		Player.Command("type " + Num("Input: Likes tea") + " Changed");
		// Cancel discards the edit, so the note keeps the text accepted before.
		Player.Command("Cancel");
		Assert.Equal("Likes tea", new AppSQL.Profile(1).Note);
	}

	[Fact]
	public void SoftAndHardLimitsExcludeEachOther() {
		OpenAlice();
		foreach (string name in new[] { "Spanking", "Tickling" }) {
			AppSQL.Action action = new AppSQL.Action();
			action.Name = name;
			new AppSQL.Actions().Add(action);
		}
		OpenChooser("[soft-limits]");
		Player.Command("Spanking");
		Player.Command("Accept");
		OpenChooser("[hard-limits]");
		// An action already in the soft limits is shown disabled in the hard-limits chooser, and
		// the other way round.
		Assert.Contains("[ ] Spanking (disabled)", Player.Screen());
		Player.Command("Tickling");
		Player.Command("Accept");
		OpenChooser("[soft-limits]");
		Assert.Contains("[x] Spanking\n", Player.Screen());
		Assert.Contains("[ ] Tickling (disabled)", Player.Screen());
		AppSQL.Profile alice = new AppSQL.Profile(1);
		Assert.Equal(new[] { "Spanking" }, alice.SoftLimits.ConvertAll(a => a.Name));
		Assert.Equal(new[] { "Tickling" }, alice.HardLimits.ConvertAll(a => a.Name));
	}

	[Fact]
	public void LimitsWithoutActionsShowNoticeThatCloses() {
		OpenAlice();
		foreach (string limits in new[] { "[soft-limits]", "[hard-limits]" }) {
			Player.Command(limits);
			Assert.Contains("You have no actions", Player.Screen());
			Player.Command("[close]");
			Assert.DoesNotContain("You have no actions", Player.Screen());
		}
	}

	[Fact]
	public void RegulationAttachedAndBrokenAddsKarma() {
		OpenAlice();
		AddRegulation("No talking", -5);
		Player.Command("[regulations]");
		OpenChooser("[add]");
		Player.Command("No talking");
		// The first tap picks the regulation in the chooser; the second tap on the attached
		// regulation records a break with a note.
		Player.Command("No talking");
		Player.Command("type " + (Num("(Note)") - 1) + " talked back");
		Player.Command("Accept");
		// One break adds the regulation's -5 to both its current karma and the profile's karma.
		Assert.Contains("(No talking -5)\n|  (1)\n", Player.Screen());
		AppSQL.Regulation rule = new AppSQL.Profile(1).Rules[0];
		Assert.Equal(-5, rule.CurrentKarma);
		Assert.Equal("talked back", rule.History[0].Note);
		Assert.Equal(-5, new AppSQL.Profile(1).Karma);
	}

	[Fact]
	public void RegulationHistoryUndoClearAndRemove() {
		AppSQL.Profile alice = OpenAlice();
		alice.Rules.Add(AddRegulation("No talking", -5));
		Player.Command("[regulations]");
		for (int i = 0; i < 3; i++) {
			Player.Command("No talking");
			Player.Command("Accept");
		}
		Player.Command("hold No talking");
		Player.Command("[history]");
		// Three breaks give -15; the history entry two elements after Close is deleted, which
		// undoes one break to -10 and leaves 2 entries.
		Player.Command("hold " + (Num("[close] Close") + 2));
		Player.Command("Yes");
		AppSQL.Regulation rule = new AppSQL.Profile(1).Rules[0];
		Assert.Equal(new[] { -10, -10, 2 }, new[] { new AppSQL.Profile(1).Karma, rule.CurrentKarma, rule.History.Count });
		// Reset empties the history but the profile keeps its karma of -10.
		Player.Command("[reset]");
		Player.Command("Yes");
		Assert.Empty(new AppSQL.Profile(1).Rules[0].History);
		Assert.Equal(-10, new AppSQL.Profile(1).Karma);
		Player.Command("hold No talking");
		Player.Command("[remove]");
		Player.Command("Yes");
		Assert.Contains("You have no regulations", Player.Screen());
		Assert.Equal(0, Count("ProfileRegulations", 1));
	}

	[Fact]
	public void HistoryEntryDateAndNoteChangeThatEntryOnly() {
		AppSQL.Profile alice = OpenAlice();
		alice.Rules.Add(AddRegulation("No talking", -5));
		Player.Command("[regulations]");
		for (int i = 0; i < 2; i++) {
			Player.Command("No talking");
			Player.Command("Accept");
		}
		AppSQL.RegulationHistories history = new AppSQL.Profile(1).Rules[0].History;
		history[0].Note = "talked back";
		history[0].Date = new DateTime(2020, 1, 2);
		AppSQL.RegulationHistory added = new AppSQL.RegulationHistory();
		history.Add(added);
		added.Note = "late";
		history = new AppSQL.Profile(1).Rules[0].History;
		// Only the first entry gets the new note and date; the added entry is appended third and
		// the second keeps an empty note.
		Assert.Equal(new[] { "talked back", "", "late" }, history.ConvertAll(h => h.Note));
		Assert.Equal(new[] { true, false }, new[] { history[0].Date == new DateTime(2020, 1, 2), history[1].Date == new DateTime(2020, 1, 2) });
	}

	[Fact]
	public void RegulationAddedToProfileKeepsItsKarmaAndHistory() {
		OpenAlice();
		AppSQL.Regulation rule = AddRegulation("No talking", -5);
		new AppSQL.Profile(1).Rules.Add(rule);
		// Karma set after the rule is attached is stored with the profile link.
		rule.CurrentKarma = -5;
		Assert.NotNull(rule.History);
		Assert.Equal(-5, new AppSQL.Profile(1).Rules[0].CurrentKarma);
	}

	[Fact]
	public void RegulationAddNeedsRegulationsAndOffersOnlyUnattached() {
		OpenAlice();
		Player.Command("[regulations]");
		Player.Command("[add]");
		Assert.Contains("(You have no regulations)", Player.Screen());
		AddRegulation("No talking", -5);
		AddRegulation("Kneel down", -2);
		OpenChooser("[add]");
		Player.Command("Kneel down");
		OpenChooser("[add]");
		string screen = Player.Screen();
		Assert.Contains("No talking", screen);
		// Splitting into two parts means "Kneel down" occurs once on screen, so the chooser does
		// not offer the regulation already attached.
		Assert.Equal(2, screen.Split("Kneel down").Length);
	}
}
