/*
 * Drives every content manager as a user would on the text screen, each test starting from
 * Boot.Fresh's empty data folder, then checks the result in AppSQL rows and link tables as well as
 * on screen. The helpers turn screen text into element numbers, so commands name what a user sees
 * rather than fixed positions. Num takes the last match, which lets a command reach the newest
 * dialog even while the form beneath it shows the same words. Seed writes rows directly to stand
 * in for earlier sessions, and Links counts join rows to show that deletes also remove their
 * links.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Content › categories, regulations, rules, locations, toys, positions and actions, driven on
/// the text screen: create (with its rules and links), edit, clone, delete and the free limits.
/// </summary>
public class ContentTest {

	/// <summary>Number of the last element (the topmost modal's) whose screen line contains text.</summary>
	public static int Num(string text) {
		int[] found = Boot.Numbers(text);
		// Fails loudly with the whole screen in the message rather than clicking a wrong or stale
		// number.
		if (found.Length == 0) throw new Exception("No element " + text + " on\n" + Player.Screen());
		return found.Last();
	}

	/// <summary>
	/// Each helper builds one Player command of the form "click N", "type N value" or "hold N".
	/// </summary>
	public static void Click(string text) { Player.Command("click " + Num(text)); }
	public static void Type(string field, string value) { Player.Command("type " + Num(field) + " " + value); }
	public static void Hold(string text) { Player.Command("hold " + Num(text)); }

	/// <summary>Main menu › Content › the manager › add, and types the name.</summary>
	static void StartCreate(string manager, string name) {
		Player.Command("click Content");
		Player.Command("click " + manager);
		Click("[add]");
		Type("<Name>", name);
	}

	/// <summary>A row written straight to the database (what an earlier session left).</summary>
	public static int Seed(string table, string name, string column = null, object value = null) {
		// The optional column fills a foreign key or a similar value. The returned ID is what
		// other seeds and the assertions compare against.
		AppSQL.InsertQuery insert = new AppSQL.InsertQuery(table).Add("Name", name);
		if (column != null) insert.Add(column, value);
		return (int)insert.Execute().GetLastID();
	}

	/// <summary>Opens the chooser by its button and, where it groups by category, taps the "None" group's header (groups start collapsed).</summary>
	static void Open(string button, bool grouped = true) {
		Click(button);
		// Seeded rows carry no category, so they sit under the None group.
		if (grouped) Click("[category] None");
	}

	/// <summary>Toggles one entity in the chooser opened by the button, then accepts the chooser.</summary>
	static void Choose(string button, string entity, bool grouped = true) {
		Open(button, grouped);
		Click(entity);
		Click("(Accept)");
	}

	/// <summary>Long press › Clone under a new name.</summary>
	static void Clone(string title, string copy) {
		Hold(title);
		Click("[copy] Clone");
		Type("Input: " + title, copy);
		Click("(Clone)");
		Assert.Contains(copy, Player.Screen());
	}

	/// <summary>Long press › Delete › Yes.</summary>
	public static void Delete(string title) {
		Hold(title);
		Click("[delete] Delete");
		Click("(Yes)");
	}

	static long Links(string table) {
		// COUNT(*) comes back boxed as a long, hence the long return and the long arrays in the
		// assertions below.
		return (long)new AppSQL.Query(" SELECT COUNT(*) FROM " + table).FetchScalar();
	}

	[Fact]
	public void CategoriesNestTakeAPaletteColourAndAreUnique() {
		Boot.Fresh();
		StartCreate("Categories", "Wo");
		Click("(Accept)");
		// Two-letter names such as "Wo" are rejected; clicking the notice dismisses it and leaves
		// the form open with its text.
		Click("Name is too short!");
		Type("Input: Wo", "Work");
		Click("(Color)");
		// The element numbered right after the dialog's Accept is the first palette swatch, which
		// the next assertion checks as colors[0].
		Player.Command("click " + (Num("(Accept)") + 1));
		Click("(Accept)");
		Assert.Equal(Engine.GetInstance().GetColorManager().colors[0], new AppSQL.Category(1).Color);
		Click("[add]");
		Type("<Name>", "Work");
		Click("(Accept)");
		Click("Category \"Work\" exists already!");
		// A colon in the name nests the category under Work, which the Toys form later shows as
		// Garden inside a Work group.
		Type("Input: Work", "Work:Home");
		Click("(Accept)");
		Click("Work:Home");
		Type("Input: Work:Home", "Work:Garden");
		Click("(Accept)");
		Clone("Work:Garden", "Play");
		Delete("Play");
		// Play was cloned from Work:Garden and then deleted, so only the two original categories
		// remain, in name order.
		Assert.Equal(new[] { "Work", "Work:Garden" }, new AppSQL.Categories(AppSQL.CategorySource.Categories).SortByName().Select(c => c.Name));
		Player.Command("back");
		Player.Command("click Toys");
		Click("[add]");
		Assert.Contains("▼ Work |         Garden}", Player.Screen());
	}

	[Fact]
	public void RegulationKeepsKarmaCategoryAndGalleryPictureInThreeSizes() {
		Boot.Fresh();
		int category = Seed("Categories", "House");
		StartCreate("Regulations", "No smoking");
		Type("<Description>", "Never");
		// pick chooses a dropdown option by its text, which here links the category seeded above.
		Player.Command("pick " + Num("Dropdown: None") + " House");
		Type("<Karma>", "-5");
		Click("chosen yet");
		ContentImageTest.Gallery(2000, 1000);
		Player.Command("click " + (Num("(URL)") + 1));
		Click("(Accept)");
		Assert.Contains("(No smoking Never -5)", Player.Screen());
		AppSQL.Regulation regulation = new AppSQL.Regulations(AppSQL.RegulationSource.Regulations)[0];
		Assert.Equal(new object[] { -5, category }, new object[] { regulation.Karma, regulation.Category.ID });
		// The 2000×1000 gallery picture is kept in three sizes, with widths 1024, 256 and 128, for
		// large, medium and small.
		Assert.Equal(new[] { 1024, 256, 128 }, new[] { regulation.Image.GetLargeImage(), regulation.Image.GetMediumImage(), regulation.Image.GetSmallImage() }.Select(s => s.texture.width));
		Click("No smoking");
		// The edit form's karma field opens showing the saved -5, so it is found by that value.
		Type("Input: -5", "7");
		Click("(Accept)");
		Assert.Equal(7, new AppSQL.Regulations(AppSQL.RegulationSource.Regulations)[0].Karma);
		Clone("No smoking", "No drinking");
		Delete("No smoking");
		Assert.Equal("No drinking", new AppSQL.Regulations(AppSQL.RegulationSource.Regulations).Single().Name);
	}

	[Fact]
	public void RuleKeepsCountTypeKarmaAndToys() {
		Boot.Fresh();
		int rope = Seed("Tools", "Rope");
		StartCreate("session-rules", "Silence");
		Type("<Number of>", "5");
		// The dropdown is matched by its option list, because several dropdowns on the form start
		// with "Dropdown: None".
		Player.Command("pick " + Num("Dropdown: None {None | Times") + " Minutes");
		Type("<Succeded karma>", "2");
		Type("<Failed karma>", "-3");
		Choose("Choose toys", "Rope");
		Click("(Accept)");
		AppSQL.Rule rule = new AppSQL.Rules(AppSQL.RuleSource.Rules).Single();
		// Boxed into object arrays so that count, type and both karmas are compared in a single
		// assertion.
		Assert.Equal(new object[] { 5, AppSQL.ActionType.Minutes, 2, -3 }, new object[] { rule.Value, rule.Type, rule.GoodKarma, rule.BadKarma });
		Assert.Equal(rope, new AppSQL.Tools(AppSQL.ToolSource.Rules, rule.ID, true).Single().ID);
		Click("Silence");
		Open("Choose toys");
		Assert.Contains("[x] Rope", Player.Screen());
		Click("(Cancel)");
		Type("Input: Silence", "Quiet");
		Click("(Accept)");
		Clone("Quiet", "Still");
		Delete("Quiet");
		// No ToolRules row is left after Quiet is deleted, so the clone Still carried no toy link.
		Assert.Equal(0, Links("ToolRules"));
	}

	[Fact]
	public void LocationNamesAreUniqueAndToysLinkBothWays() {
		Boot.Fresh();
		Seed("Tools", "Rope");
		StartCreate("Locations", "Bedroom");
		Choose("Choose toys", "Rope");
		Click("(Accept)");
		Click("[add]");
		Type("<Name>", "Bedroom");
		Click("(Accept)");
		Click("Name \"Bedroom\" exists already!");
		Click("(Cancel)");
		Player.Command("back");
		Player.Command("click Toys");
		Click("Rope");
		Assert.Contains("Edit toy", Player.Screen());
		Click("Choose locations");
		Assert.Contains("[x] Bedroom", Player.Screen());
		Click("(Cancel)");
		Click("(Cancel)");
		Player.Command("back");
		Player.Command("click Locations");
		Clone("Bedroom", "Cellar");
		Delete("Bedroom");
		// As with rules, the clone Cellar took no toy link, so deleting Bedroom empties
		// LocationTools.
		Assert.Equal(0, Links("LocationTools"));
	}

	[Fact]
	public void ToyLinksLocationsAndPositions() {
		Boot.Fresh();
		int bedroom = Seed("Locations", "Bedroom");
		int kneeling = Seed("Positions", "Kneeling");
		StartCreate("Toys", "Rope");
		Open("Choose locations", false);
		Click("Bedroom");
		// Return accepts the chooser on top, not the toy form below it.
		Player.Command("key Return");
		// Still empty, so the Return above did not save the toy.
		Assert.Empty(new AppSQL.Tools(AppSQL.ToolSource.Tools));
		Choose("Choose positions", "Kneeling");
		Click("(Accept)");
		int rope = new AppSQL.Tools(AppSQL.ToolSource.Tools).Single().ID;
		Assert.Equal(bedroom, new AppSQL.Locations(AppSQL.LocationSource.Tools, rope, true).Single().ID);
		Assert.Equal(kneeling, new AppSQL.Positions(AppSQL.PositionSource.Tools, rope, true).Single().ID);
		Clone("Rope", "Chain");
		Assert.Equal(2, new AppSQL.Tools(AppSQL.ToolSource.Tools).Count);
		Delete("Rope");
		// Deleting Rope clears both link tables even though Chain exists, so the clone took no
		// links.
		Assert.Equal(0, Links("LocationTools") + Links("ToolPositions"));
	}

	[Fact]
	public void PositionActionLinkShowsUnderBothAndGoesWithEither() {
		Boot.Fresh();
		Seed("Tools", "Rope");
		Seed("Actions", "Spank");
		StartCreate("Positions", "Kneeling");
		Choose("Choose toys", "Rope");
		Choose("Choose actions", "Spank");
		Click("(Accept)");
		Assert.Equal(new long[] { 1, 1 }, new[] { Links("ToolPositions"), Links("PositionActions") });
		Clone("Kneeling", "Standing");
		Player.Command("back");
		Player.Command("click Actions");
		Click("Spank");
		Open("Choose position");
		Assert.Contains("[x] Kneeling", Player.Screen());
		Assert.Contains("[ ] Standing", Player.Screen());
		Click("(Cancel)");
		Click("(Cancel)");
		Delete("Spank");
		// Deleting the action drops its PositionActions row, while Kneeling's ToolPositions link
		// stays. The unchecked Standing above shows the clone took no action link.
		Assert.Equal(new long[] { 1, 0 }, new[] { Links("ToolPositions"), Links("PositionActions") });
	}

	[Fact]
	public void ActionKeepsCountTypeKarmaPositionsAndToys() {
		Boot.Fresh();
		int rope = Seed("Tools", "Rope");
		int kneeling = Seed("Positions", "Kneeling");
		StartCreate("Actions", "Spank");
		Type("<Number of>", "10");
		Player.Command("pick " + Num("Dropdown: None {None | Times") + " Times");
		Type("<Karma>", "3");
		Choose("Choose positions", "Kneeling");
		Choose("Choose toys", "Rope");
		Click("(Accept)");
		Assert.Contains("(Spank 3)", Player.Screen());
		AppSQL.Action action = new AppSQL.Actions(AppSQL.ActionSource.Actions).Single();
		Assert.Equal(new object[] { 10, AppSQL.ActionType.Times, 3 }, new object[] { action.Value, action.Type, action.Karma });
		Assert.Equal(kneeling, new AppSQL.Positions(AppSQL.PositionSource.Actions, action.ID, true).Single().ID);
		Assert.Equal(rope, new AppSQL.Tools(AppSQL.ToolSource.Actions, action.ID, true).Single().ID);
		Clone("Spank", "Tickle");
		Delete("Spank");
		Assert.Equal("Tickle", new AppSQL.Actions(AppSQL.ActionSource.Actions).Single().Name);
		Assert.Equal(0, Links("ToolActions") + Links("PositionActions"));
	}

	[Theory]
	[InlineData("Categories", "Categories", 20, "categories")]
	[InlineData("Regulations", "Regulations", 15, "regulations")]
	[InlineData("session-rules", "Rules", 15, "rules")]
	[InlineData("Locations", "Locations", 2, "locations")]
	[InlineData("Toys", "Tools", 20, "toys")]
	[InlineData("Positions", "Positions", 20, "positions")]
	[InlineData("Actions", "Actions", 40, "actions")]
	public void FreeLimitStopsCreateAndClone(string manager, string table, int limit, string word) {
		Boot.Fresh();
		// Names Seed0, Seed1 and so on stay unique, so no seed trips the duplicate-name check.
		for (int i = 0; i < limit; i++) Seed(table, "Seed" + i);
		Player.Command("click Content");
		Player.Command("click " + manager);
		Click("[add]");
		Assert.Contains("You have reached the limit of " + word + " (" + limit + "/" + limit + ")", Player.Screen());
		Click("(Back)");
		Hold("Seed0");
		Click("[copy] Clone");
		Assert.Contains("Limit reached!", Player.Screen());
		Assert.DoesNotContain("New name", Player.Screen());
	}

	// Removing and adding entities that were loaded separately from the list at hand.

	[Fact]
	public void RemovingASeparatelyLoadedEntityDropsItFromTheList() {
		Boot.Fresh();
		int work = Seed("Categories", "Work"), silence = Seed("Rules", "Silence");
		AppSQL.Categories categories = new AppSQL.Categories(AppSQL.CategorySource.Categories);
		// A fresh instance with the same ID is removed, so Remove must match the entity by its
		// row, not by object reference.
		categories.Remove(new AppSQL.Category(work));
		AppSQL.Rules rules = new AppSQL.Rules(AppSQL.RuleSource.Rules);
		rules.Remove(new AppSQL.Rule(silence));
		Assert.Equal(new[] { 0, 0 }, new[] { categories.Count, rules.Count });
	}

	[Fact]
	public void AddingASavedImageKeepsItsRow() {
		Boot.Fresh();
		int id = Seed("Images", "Sunset");
		AppSQL.Image image = new AppSQL.Image(id);
		new AppSQL.Images().Add(image);
		// Adding an already saved image keeps its ID and name and leaves a single row in Images
		// rather than inserting a copy.
		Assert.Equal(new object[] { id, "Sunset", 1L }, new object[] { image.ID, new AppSQL.Image(id).Name, Links("Images") });
	}
}
