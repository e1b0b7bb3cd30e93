/*
 * Drives the program through its text screen to check the PIN lock, the main menu, stored settings
 * and the developer tools reached by a tap sequence. The constructor gives each test a fresh
 * APP_DATA folder, and Restart boots again on that same folder so values can be checked after a
 * new start. The helpers find elements by the text of their screen line through Boot.Numbers and
 * send commands through Player. Stored reads the Settings table directly to compare it with what
 * the screens wrote. Printed swaps a console writer during commands so Open URL and analytics
 * lines can be asserted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Lock screen, main menu, settings and developer tools, driven on the text screen.
/// </summary>
public class LockMenuSettingsTest {

	/// <summary>
	/// Folder returned by Boot.Fresh; Restart reuses it, so the settings table and the internal
	/// settings survive between starts within one test.
	/// </summary>
	string data;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts on its own fresh data
	/// folder.
	/// </summary>
	public LockMenuSettingsTest() {
		data = Boot.Fresh();
	}

	/// <summary>Starts the program again on the same APP_DATA.</summary>
	void Restart() {
		Boot.Start(data);
	}

	/// <summary>Number of the last screen element whose line contains part.</summary>
	static string N(string part) {
		// Last() throws when nothing matches, which fails the test at that step; when several
		// lines match, the last number Boot.Numbers returns is used.
		return Boot.Numbers(part).Last().ToString();
	}

	/// <summary>Types text into the last screen element whose line contains part.</summary>
	static void Type(string part, string text) {
		Player.Command("type " + N(part) + " " + text);
	}

	/// <summary>
	/// Clicks one keypad button per digit, found by its "] (d)" label, so "1235" is four clicks and
	/// a digit without a button makes N throw.
	/// </summary>
	static void Keypad(string digits) {
		foreach (char digit in digits) {
			Player.Command(N("] (" + digit + ")"));
		}
	}

	/// <summary>What the Settings table holds now.</summary>
	static string Stored(string key) {
		// A new table object is read on each call, so the value reflects what the program has
		// written so far; an absent key gives null, which the tests use to check removal.
		AppSQL.Settings table = new AppSQL.Settings();
		return table.ContainsKey(key) ? table[key] : null;
	}

	/// <summary>On the settings screen: turns the PIN on with the given digits.</summary>
	static void SetPin(string pin) {
		Boot.Commands("PIN Protection");
		// PIN active is a toggle: it is clicked only when not already ticked, because clicking a
		// ticked box turns protection off, as the PIN test shows when it clicks it and accepts.
		if (!Player.Screen().Contains("[x] PIN active")) Boot.Commands("PIN active");
		Type("Input:", pin);
		Boot.Commands("Accept");
	}

	/// <summary>Runs the commands and returns what the program printed to the console.</summary>
	static string Printed(bool errors, params string[] commands) {
		// The previous writer is kept so the finally block can put it back even when a command
		// throws; otherwise later output would keep going into this capture.
		TextWriter old = errors ? Console.Error : Console.Out;
		StringWriter capture = new StringWriter();
		// With errors set, standard error is captured, where the analytics lines appear; otherwise
		// standard output, where the Open URL lines appear.
		if (errors) Console.SetError(capture); else Console.SetOut(capture);
		try {
			Boot.Commands(commands);
		} finally {
			if (errors) Console.SetError(old); else Console.SetOut(old);
		}
		return capture.ToString();
	}

	/// <summary>On the settings screen: taps the app info rows in the hidden order.</summary>
	static void EnableDeveloperMode() {
		// The order of taps matters: the developer mode test shows that swapping App version and
		// Bundle Version in the sequence leaves DeveloperMode unset.
		Boot.Commands("App info", "App title", "Bundle Version", "App version", "Bundle Version", "Purchase status", "Database version");
	}

	// ---- jobs ----------------------------------------------------------------------------------

	[Fact]
	public void LockOpensMenuOnlyWithTheRightPin() {
		Boot.Commands("Settings");
		SetPin("1234");
		// The stored PIN is the SHA-1 hash of the digits, not the digits themselves.
		Assert.Equal(EncryptionUtility.ToSHA1("1234"), Stored("ApplicationPIN"));
		Restart();
		Assert.Contains("Please enter your PIN", Player.Screen());
		// While the lock screen shows, swipe input is expected to be off; it is on again once the
		// right PIN opens the menu.
		Assert.False(Engine.GetInstance().GetSwipeManager().enabled);

		// A wrong four-digit PIN shows four stars, (C) resets the field to its placeholder, and
		// the menu stays hidden throughout.
		Keypad("1235");
		Assert.Contains("Input: ****", Player.Screen());
		Boot.Commands(N("(C)"));
		Assert.Contains("Input: <PIN>", Player.Screen());
		Assert.DoesNotContain("Profiles", Player.Screen());

		// The right digits open the menu without any Accept step.
		Keypad("1234");
		Assert.Contains("Profiles", Player.Screen());
		Assert.True(Engine.GetInstance().GetSwipeManager().enabled);
	}

	[Fact]
	public void MainMenuGoesToScreensAndSecondBackQuits() {
		Boot.Commands("Settings");
		Assert.Contains("Clear database", Player.Screen());
		Boot.Commands("back");
		Assert.Contains("Profiles", Player.Screen());
		string printed = Printed(false, "Get Premium");
		// Get Premium is checked through the printed Open URL line holding the configured pro
		// version address.
		Assert.Contains("Open URL: " + Engine.GetInstance().GetConfig().proVersionURL, printed);

		// The first back on the main menu only shows a hint and leaves QuitRequested false; the
		// second back sets it.
		Boot.Commands("back");
		Assert.Contains("Click back button again to quit", Player.Screen());
		Assert.False(Player.QuitRequested);
		Boot.Commands("back");
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void SettingsAreStored() {
		Boot.Commands("Settings", "Max image resolution");
		Type("Input:", "512");
		Boot.Commands("Accept");
		Boot.Commands("Screen Orientation", "Always Landscape");
		// The slider element is found by its "Slider:" line and set to position 100.
		Boot.Commands("slide " + N("Slider:") + " 100");
		Boot.Commands("Change language", "Deutsch");

		Assert.Equal("512", Stored("MaxImageResolution"));
		// The orientation is stored as the integer value of the enum, not its name.
		Assert.Equal(((int)ScreenOrientation.Landscape).ToString(), Stored("ScreenOrientation"));
		// Slider position 100 is expected to be stored as "400" and shown as "40 %" after the
		// restart.
		Assert.Equal("400", Stored("ScreenScale"));
		Restart();
		Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
		// After Deutsch is chosen, the labels are German after a restart, so Settings is reached
		// by its German name.
		Boot.Commands("Einstellungen");
		Assert.Contains("Maximale Bildauflösung (512px)", Player.Screen());
		Assert.Contains("40 %", Player.Screen());
	}

	[Fact]
	public void DeveloperToolsEditSettings() {
		Boot.Commands("Settings");
		EnableDeveloperMode();
		// "ScreenScale: 250" is the row a fresh start shows for that setting; editing it to 300 is
		// then stored in the Settings table.
		Boot.Commands("Developer settings", "Current Settings", "ScreenScale: 250");
		Type("Input:", "300");
		Boot.Commands("Accept");
		Assert.Contains("ScreenScale: 300", Player.Screen());
		Boot.Commands("Add new setting");
		Type("<Key>", "MyKey");
		Type("<Value>", "MyValue");
		Boot.Commands("Accept");
		Assert.Contains("MyKey: MyValue", Player.Screen());
		Boot.Commands("MyKey: MyValue");
		// An empty value is accepted before Remove setting deletes the row, which the null check
		// at the end confirms.
		Type("Input:", "");
		Boot.Commands("Accept", "Remove setting", "Close");

		// Current Internal Settings edits the internal store rather than the Settings table; the
		// value typed as "5" is read back as the int 5.
		Boot.Commands("Current Internal Settings", "Add new setting");
		Type("<Key>", "Mine");
		Type("<Value>", "5");
		Boot.Commands("Accept");
		Assert.Contains("Mine: 5", Player.Screen());

		Assert.Equal("300", Stored("ScreenScale"));
		Assert.Null(Stored("MyKey"));
		Assert.Equal(5, InternalSettings.GetInt("Mine"));
		// Using the developer tools leaves the pro version flag off.
		Assert.False(Engine.GetInstance().GetConfig().proVersion);
	}

	// ---- lock and menu rules -------------------------------------------------------------------

	[Fact]
	public void LockBackQuitsAndForgotPinExplains() {
		Boot.Commands("Settings");
		SetPin("99");
		Restart();
		Boot.Commands("Forgot your PIN?");
		Assert.Contains("There is currently no way", Player.Screen());
		// Back on the lock screen quits at once, unlike the two-step back on the main menu.
		Boot.Commands("OK", "back");
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void PremiumNoticeOnEveryThirdStartAndTourOnTheFirst() {
		// On the first start the main tour flag is set and no premium notice shows; the notice
		// first appears when AppStarts reaches 3.
		Assert.Equal("TRUE", Stored("Tour_Main"));
		Assert.DoesNotContain("Continue Free", Player.Screen());
		Restart();
		Assert.DoesNotContain("Continue Free", Player.Screen());
		Restart();
		Assert.Equal(3, InternalSettings.AppStarts);
		Assert.Contains("Continue Free", Player.Screen());
		Boot.Commands("Continue Free");
		Assert.DoesNotContain("Continue Free", Player.Screen());
		// After Continue Free neither the notice nor the tour welcome is on screen.
		Assert.DoesNotContain("Welcome to", Player.Screen());
	}

	// ---- settings rules ------------------------------------------------------------------------

	[Fact]
	public void ImageResolutionRefusesSmallAndNonNumbers() {
		Boot.Commands("Settings", "Max image resolution");
		// 63 is one below the minimum of 64 and is refused with a message.
		Type("Input:", "63");
		Boot.Commands("Accept");
		Assert.Contains("You need a minimum resolution of 64", Player.Screen());
		Type("Input:", "");
		Boot.Commands("Accept");
		// Neither 63 nor the empty input changes the stored value, which stays at 1024.
		Assert.Equal("1024", Stored("MaxImageResolution"));
		// Clicking the minimum-resolution message away shows the message for the empty input.
		Boot.Commands(N("minimum resolution"));
		Assert.Contains("Only numbers allowed!", Player.Screen());
	}

	[Fact]
	public void PinIsDigitsOfAtMostEightAndCanBeChangedOrRemoved() {
		Boot.Commands("Settings");
		SetPin("");
		// An empty PIN is refused and protection stays FALSE.
		Assert.Contains("Your PIN is not long enough!", Player.Screen());
		Assert.Equal("FALSE", Stored("ProtectionEnabled"));
		// Non-digits are dropped and only eight digits are kept: "12a345678999" becomes "12345678"
		// before hashing.
		Type("Input:", "12a345678999");
		Boot.Commands("Accept");
		Assert.Equal(EncryptionUtility.ToSHA1("12345678"), Stored("ApplicationPIN"));

		// With protection already on, SetPin skips the toggle and the new digits replace the
		// stored hash.
		SetPin("42");
		Assert.Equal(EncryptionUtility.ToSHA1("42"), Stored("ApplicationPIN"));
		// Unticking PIN active and accepting turns protection off, so the restart goes straight to
		// the menu.
		Boot.Commands("PIN Protection", "PIN active", "Accept");
		Assert.Equal("FALSE", Stored("ProtectionEnabled"));
		Restart();
		Assert.Contains("Profiles", Player.Screen());
	}

	[Fact]
	public void ClearDatabaseNeedsConfirmationAndKeepsInternalSettings() {
		Boot.Commands("Profiles", "[add]");
		Type("<Name>", "Alice");
		Boot.Commands("Accept", "back", "Settings");
		SetPin("1");
		EnableDeveloperMode();
		Boot.Commands("Clear database", "Accept");
		// The first Accept without the confirmation step leaves the single profile in place.
		Assert.Single(new AppSQL.Profiles(AppSQL.ProfileSource.Profiles));
		Boot.Commands("Yes, I am sure", "Accept");

		// Clearing empties the profiles and drops the PIN settings, while internal settings such
		// as DeveloperMode and AppStarts keep their values.
		Assert.Empty(new AppSQL.Profiles(AppSQL.ProfileSource.Profiles));
		Assert.Equal("FALSE", Stored("ProtectionEnabled"));
		Assert.Null(Stored("ApplicationPIN"));
		Assert.True(InternalSettings.GetBool("DeveloperMode"));
		Assert.Equal(1, InternalSettings.AppStarts);
	}

	[Fact]
	public void ToursCanBeDisabledEnabledAndRestarted() {
		// The tour flag is added directly so Restart Help Popups can be seen deleting it from the
		// table.
		Engine.GetInstance().settings.Add("Tour_API", true);
		Boot.Commands("Settings", "Disable Help Popups");
		Assert.Equal("FALSE", Stored("ShowTour"));
		Boot.Commands("Enable Help Popups");
		Assert.Equal("TRUE", Stored("ShowTour"));
		Boot.Commands("Restart Help Popups");
		Assert.Null(Stored("Tour_API"));
	}

	[Fact]
	public void LinksOpenTheConfiguredAddresses() {
		Configuration config = Engine.GetInstance().GetConfig();
		string printed = Printed(false, "Settings", "FAQ", "Online Manual", "Privacy");
		foreach (string url in new[] { config.faqURL, config.helpURL, config.privacyURL }) {
			Assert.Contains("Open URL: " + url, printed);
		}
	}

	[Fact]
	public void DeveloperModeNeedsTheTapOrderAndPersists() {
		// This sequence swaps App version and Bundle Version compared with EnableDeveloperMode,
		// and leaves no DeveloperMode key.
		Boot.Commands("Settings", "App info", "App title", "App version", "Bundle Version", "App version", "Bundle Version", "Purchase status", "Database version");
		Assert.False(InternalSettings.ContainsKey("DeveloperMode"));
		Boot.Commands("Close");
		EnableDeveloperMode();
		Assert.Contains("Developer settings", Player.Screen());
		// Developer mode is kept in internal settings, so the menu entry is still there after a
		// restart.
		Restart();
		Boot.Commands("Settings");
		Assert.Contains("Developer settings", Player.Screen());
	}

	// ---- developer tools rules -----------------------------------------------------------------

	[Fact]
	public void AnalyticsToggleStopsSending() {
		Boot.Commands("Settings");
		EnableDeveloperMode();
		// Send Analytics toggles: the first tap stops "Analytics:" lines on standard error, and
		// after a restart a second tap turns them on again.
		Boot.Commands("Developer settings", "Send Analytics");
		Assert.DoesNotContain("Analytics:", Printed(true, "back", "back", "Settings"));
		Restart();
		Boot.Commands("Settings", "Developer settings", "Send Analytics");
		Assert.Contains("Analytics: Settings", Printed(true, "back"));
	}

	[Fact]
	public void DeveloperModeOffAndClearing() {
		Boot.Commands("Settings");
		EnableDeveloperMode();
		// After Yes the following No answers the next prompt; the Settings table no longer holds
		// ScreenScale afterwards.
		Boot.Commands("Developer settings", "Clear settings", "Yes", "No");
		Assert.Null(Stored("ScreenScale"));
		Boot.Commands("Clear internal settings", "Yes", "No");
		// Clearing internal settings rewrites settings.json in the data folder as an empty list.
		Assert.Equal("{\"settings\":[]}", File.ReadAllText(Path.Combine(data, "settings.json")));

		Boot.Commands("back");
		EnableDeveloperMode();
		// Developer mode enabled turns the mode off: the menu entry goes and the internal key is
		// removed rather than set false.
		Boot.Commands("Developer settings", "Developer mode enabled", "Yes");
		Assert.DoesNotContain("Developer settings", Player.Screen());
		Assert.False(InternalSettings.ContainsKey("DeveloperMode"));
	}

	[Fact]
	public void ApiButtonsEnableThePresetApi() {
		Boot.Commands("Settings");
		EnableDeveloperMode();
		Boot.Commands("Developer settings");
		foreach (string button in new[] { "Add Api stylized", "Add Api original" }) {
			// The enabled flag and token are reset before each button, so each button is seen
			// setting them on its own.
			Engine.GetInstance().settings.ApiEnabled = false;
			Engine.GetInstance().settings.ApiToken = string.Empty;
			Boot.Commands(button);
			Assert.Equal("TRUE", Stored("ApiEnabled"));
			Assert.NotEmpty(Stored("ApiURL"));
			Assert.NotEmpty(Stored("ApiToken"));
		}
	}
}
