/*
 * Checks that a fresh boot with the tour on shows the main menu entries and the tour notice, and
 * that back from Profiles returns to that menu.
 */
using UnityEngine;
using Xunit;

public class MainMenuTest {

	static void AssertMainMenu() {
		string screen = Player.Screen();
		foreach (string label in new[] { "Profiles", "Content", "Settings", "Quit" }) {
			Assert.Contains(label, screen);
		}
	}

	[Fact]
	public void BootShowsMainMenuWithTheTourAndProfilesGoesBack() {
		Boot.Fresh(true);
		AssertMainMenu();
		Assert.Contains("These notifications will guide you through the app.", Player.Screen());
		Player.Command("click Profiles");
		Assert.DoesNotContain("Quit", Player.Screen());
		Player.Command("back");
		AssertMainMenu();
	}
}
