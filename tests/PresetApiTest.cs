/*
 * Checks the preset catalogue: setting up the Preset API in Settings, browsing each manager's
 * items from the server, downloading with the picture and the free limit, and sharing items up.
 * Each test gets an ApiServer on a free port with its own folder and key. Dispose stops it and
 * clears APP_GALLERY, which one test sets to supply a gallery picture. Server content is seeded
 * with Data.Save before boot, and Connect sets up the API and opens Content. Results are checked
 * on screen, in the program's own tables and in the server's saved data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LocalServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The preset catalogue (Settings › Preset API, browse, download, share) against the local server,
/// started for each test on a free loopback port.
/// </summary>
public class PresetApiTest : IDisposable {

	/// <summary>
	/// The token the server accepts; a different token gets the invalid-token reply.
	/// </summary>
	const string Key = "test-key";
	readonly string folder = Path.Combine(Path.GetTempPath(), "srv-test-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Not readonly because the no-internet test starts a new server on the same port.
	/// </summary>
	ApiServer server;

	public PresetApiTest() { server = ApiServer.Start(0, folder, Key); }

	public void Dispose() {
		server.Stop();
		Environment.SetEnvironmentVariable("APP_GALLERY", null);
	}

	/// <summary>
	/// Base address of the preset API; a trailing slash given in Settings is expected to be stored
	/// without it.
	/// </summary>
	string Url { get { return "http://127.0.0.1:" + server.Port + "/preset"; } }

	/// <summary>Lets the catalogue list load its thumbnails, one at a time, until its spinner goes.</summary>
	static void LoadThumbnails() {
		// Waits at most 50 steps of 0.1 s, which is 5 s of app time, and stops early once
		// Loading... is gone.
		for (int i = 0; i < 50 && Player.Screen().Contains("Loading..."); i++) Player.Command("wait 0.1");
	}

	/// <summary>Boots with the help tours off, so notifications show at once.</summary>
	internal static void BootQuiet() {
		Boot.Fresh();
		Engine.GetInstance().settings.ShowTour = false;
	}

	/// <summary>Settings › Configure Preset API with the two fields, then Accept; stays in Settings.</summary>
	static void Configure(string url, string key) {
		// When no Input: fields show, the form is opened from the main menu; otherwise the form
		// still open after an error is filled in again.
		if (Boot.Numbers("Input:").Length == 0) {
			Player.Command("click Settings");
			Player.Command("click Configure Preset API");
		}
		int[] inputs = Boot.Numbers("Input:");
		Player.Command("type " + inputs[0] + " " + url);
		Player.Command("type " + inputs[1] + " " + key);
		Player.Command("click Accept");
	}

	/// <summary>Enables the API, then goes to Content.</summary>
	void Connect() {
		Configure(Url, Key);
		// Clicking the success message closes it before going back to the menu.
		Player.Command("click Preset API configured successfully!");
		Player.Command("back");
		Player.Command("click Content");
	}

	static Data.Item Item(int id, string type, string name) {
		return new Data.Item { id = id, type = type, name = name, description = "About " + name };
	}

	[Fact]
	public void SettingsCheckEnablesApi() {
		BootQuiet();
		Configure(Url + "/", Key);
		Assert.Contains("Preset API configured successfully!", Player.Screen());
		Assert.True(Engine.GetInstance().settings.ApiEnabled);
		Assert.Equal(Url, Engine.GetInstance().settings.ApiURL);
		Assert.Equal(Key, Engine.GetInstance().settings.ApiToken);
	}

	[Fact]
	public void SettingsCheckErrorsKeepApiOffAndEmptyUrlDisables() {
		BootQuiet();
		// Each case pairs an address and a key with the message expected: a wrong token, a missing
		// token, a wrong path and a port with no API behind it.
		var errors = new[] {
			(Url, "wrong", "Server Responded: \"20: Invalid Token!\""),
			(Url, "", "Server Responded: \"948: Missing Token!\""),
			(Url.Replace("/preset", "/other"), Key, "Server Responded: \"100: Invalid API call!\""),
			("http://127.0.0.1:9/preset", Key, "Invalid API URL!"),
		};
		foreach (var (url, key, text) in errors) {
			Configure(url, key);
			Assert.Contains(text, Player.Screen());
			Player.Command("click " + text);
			Assert.False(Engine.GetInstance().settings.ApiEnabled);
		}
		Configure(Url, Key);
		Assert.True(Engine.GetInstance().settings.ApiEnabled);
		Player.Command("click Preset API configured successfully!");
		Player.Command("click Configure Preset API");
		// An empty address and key turn the API off, and the catalogue button then no longer shows
		// under Toys.
		Configure("", "");
		Assert.Contains("Preset API has been disabled!", Player.Screen());
		Assert.False(Engine.GetInstance().settings.ApiEnabled);
		Player.Command("back");
		Player.Command("click Content");
		Player.Command("click Toys");
		Assert.DoesNotContain("[bdsm-db]", Player.Screen());
	}

	[Fact]
	public void EachManagerBrowsesItsTypeWithOrderFilterSearchAndPages() {
		var data = new Data();
		data.categories.Add(new Data.Category { id = 1, type = "Toy", name = "Impact" });
		// Twelve toys: even IDs are Paddles in category Impact and odd IDs are Straps without a
		// category; toy 3 gets 50 views so that Most viewed puts it first.
		for (int i = 1; i <= 12; i++) {
			Data.Item toy = Item(i, "Toy", (i % 2 == 0 ? "Paddle " : "Strap ") + i);
			toy.views = i == 3 ? 50 : 0;
			toy.category = i % 2 == 0 ? 1 : 0;
			data.items.Add(toy);
		}
		string[] types = { "Position", "Action", "Rule", "Regulation" };
		// One shared item per other type, so each manager can be checked to list its own type.
		for (int i = 0; i < types.Length; i++) data.items.Add(Item(20 + i, types[i], "Shared " + types[i]));
		data.Save(folder);
		BootQuiet();
		Connect();
		foreach (var (manager, title, type) in new[] { ("Positions", "Positions", "Position"), ("Actions", "Actions", "Action"), ("session-rules", "Rules", "Rule"), ("Regulations", "Regulations", "Regulation") }) {
			Player.Command("click " + manager);
			Player.Command("click [bdsm-db]");
			Assert.Contains(title + " » Preset API", Player.Screen());
			Assert.Contains("Shared " + type, Player.Screen());
			Player.Command("back");
			Player.Command("back");
		}
		Player.Command("click Toys");
		Player.Command("click [bdsm-db]");
		Player.Command("click Filter option");
		LoadThumbnails();
		string screen = Player.Screen();
		Assert.Contains("Dropdown: No Filter {No Filter | Impact}", screen);
		// The default order puts higher IDs first, e.g. Paddle 12 before Strap 11, and page one
		// holds 10 of the 12 toys, so Paddle 2 is on page two; the trailing space keeps "Paddle 2
		// " from matching Paddle 12.
		Assert.True(screen.IndexOf("Paddle 12") < screen.IndexOf("Strap 11"));
		Assert.DoesNotContain("Paddle 2 ", screen);
		Assert.Equal(10, Regex.Matches(screen, @"\[image 8x8\]").Count);
		Player.Command("click Load more...");
		LoadThumbnails();
		Assert.Contains("Paddle 2 ", Player.Screen());
		// Opening an item and going back keeps the list already loaded: Paddle 2 is still there,
		// and Load more... is gone because all 12 are shown.
		Player.Command("click Paddle 2 ");
		Player.Command("key Return");
		Player.Command("back");
		Player.Command("back");
		Assert.Contains("Paddle 2 ", Player.Screen());
		Assert.DoesNotContain("Load more...", Player.Screen());
		Player.Command("pick 2 Most viewed");
		// The first line holding a toy name must be Strap 3, the most viewed.
		Assert.Matches(@"\[\d+\] \(Strap 3 ", Player.Screen().Split('\n').First(l => l.Contains("Paddle") || l.Contains("Strap")));
		// The Impact filter leaves only the Paddles; searching "12" then leaves one, and "Whip"
		// matches nothing.
		Player.Command("pick 6 Impact");
		Assert.DoesNotContain("Strap", Player.Screen());
		Player.Command("type 3 12");
		Player.Command("click Find");
		Assert.Single(Boot.Numbers("(Paddle"));
		Player.Command("type 3 Whip");
		Player.Command("key Return");
		Assert.Contains("No results", Player.Screen());
	}

	[Fact]
	public void BrowseShowsNoInternetWhenServerIsDownAndTriesAgain() {
		new Data { items = { Item(1, "Toy", "Rope") } }.Save(folder);
		BootQuiet();
		Connect();
		server.Stop();
		Player.Command("click Toys");
		Player.Command("click [bdsm-db]");
		// A stopped server and a 503 page both show No Internet; Try again loads the list once a
		// server runs on the same port again.
		Assert.Contains("No Internet", Player.Screen());
		var page = Boot.Answer(server.Port, 503, "<h1>Service Unavailable</h1>");
		Player.Command("click Try again");
		Assert.Contains("No Internet", Player.Screen());
		page.Stop();
		server = ApiServer.Start(server.Port, folder, Key);
		Player.Command("click Try again");
		Assert.Contains("Rope", Player.Screen());
	}

	[Fact]
	public void DownloadedItemIsStoredWithItsPicture() {
		// A 6 by 4 picture saved under the item's picture name, so the detail view and the stored
		// image can be checked by size.
		var texture = new Texture2D(6, 4);
		File.WriteAllBytes(Path.Combine(folder, "1.jpg"), texture.EncodeToPNG());
		Data.Item kiss = Item(1, "Action", "Long kiss");
		kiss.karma = 3;
		kiss.actioncount = 2;
		kiss.actiontype = "Minutes";
		kiss.picture = "1.jpg";
		new Data { items = { kiss } }.Save(folder);
		BootQuiet();
		Connect();
		Player.Command("click Actions");
		Player.Command("click [bdsm-db]");
		Player.Command("click Long kiss");
		Assert.Contains("[image 6x4]", Player.Screen());
		Assert.Contains("About Long kiss", Player.Screen());
		Player.Command("click Download");
		Player.Command("click Accept");
		Assert.Contains("Action has been added", Player.Screen());
		AppSQL.Action stored = new AppSQL.Actions(AppSQL.ActionSource.Actions).Single();
		// The download maps karma, actioncount and actiontype onto the stored action's Karma,
		// Value and Type.
		Assert.Equal(("Long kiss", "About Long kiss", 3, 2, "Minutes"), (stored.RawName, stored.RawDescription, stored.Karma, stored.Value, stored.Type.ToString()));
		Assert.Equal(6, stored.Image.GetLargeImage().texture.width);
		Data.Item counted = Data.Load(folder).items.Single();
		// Opening the item and downloading it are each counted once on the server.
		Assert.Equal((1, 1), (counted.views, counted.downloads));
	}

	[Fact]
	public void DownloadKeepsTheFreeLimit() {
		new Data { items = { Item(1, "Regulation", "No phones") } }.Save(folder);
		BootQuiet();
		Connect();
		// With the regulation limit at 0 the first download hits the free limit and nothing is
		// stored.
		Configuration.GetInstance().regulationLimit = 0;
		Player.Command("click Regulations");
		Player.Command("click [bdsm-db]");
		Player.Command("click No phones");
		Player.Command("click Download");
		Assert.Contains("Limit reached!", Player.Screen());
		Assert.Empty(new AppSQL.Regulations(AppSQL.RegulationSource.Regulations));
	}

	[Fact]
	public void SharedItemsArriveWithAndWithoutPictureAndAreFound() {
		string picture = Path.Combine(folder, "gallery.png");
		File.WriteAllBytes(picture, new Texture2D(5, 5).EncodeToPNG());
		// APP_GALLERY points the gallery chooser at this file.
		Environment.SetEnvironmentVariable("APP_GALLERY", picture);
		BootQuiet();
		Connect();
		Player.Command("click Toys");
		foreach (string name in new[] { "Leather cuffs", "Silk ribbon" }) {
			Player.Command("click [add]");
			int[] inputs = Boot.Numbers("Input:");
			Player.Command("type " + inputs[0] + " " + name);
			Player.Command("type " + inputs[1] + " A description longer than thirty-two characters");
			Player.Command("click No image chosen yet");
			Player.Command("click Gallery");
			// The last buttonComponent element on screen picks the gallery picture.
			Player.Command("click " + Boot.Numbers("(buttonComponent)").Last());
			Player.Command("click Accept");
		}
		foreach (string name in new[] { "Leather cuffs", "Silk ribbon" }) {
			Player.Command("hold " + name);
			Player.Command("click Share to Preset API");
			// Include image is clicked only for the second item, and the server then holds a
			// picture for the first item and an empty name for the second.
			if (name == "Silk ribbon") Player.Command("click Include image");
			Player.Command("click Next");
			Player.Command("click Yes, I am sure");
			Player.Command("click Accept");
			Assert.Contains("Toy has been shared", Player.Screen());
			Player.Command("click Close");
		}
		var shared = Data.Load(folder).items;
		Assert.Equal(new[] { "Leather cuffs", "Silk ribbon" }, shared.Select(i => i.name));
		Assert.All(shared, i => Assert.Equal(("Toy", "A description longer than thirty-two characters"), (i.type, i.description)));
		Assert.True(File.Exists(Path.Combine(folder, shared[0].picture)));
		Assert.Equal("", shared[1].picture);
		Player.Command("click [bdsm-db]");
		// In the catalogue the item shared last is listed first.
		Assert.True(Player.Screen().IndexOf("Silk ribbon") < Player.Screen().IndexOf("Leather cuffs"));
	}
}
