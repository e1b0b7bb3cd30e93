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
	public void BootShowsMainMenuAndProfilesGoesBack() {
		Boot.Fresh();
		AssertMainMenu();
		Player.Command("click Profiles");
		Assert.DoesNotContain("Quit", Player.Screen());
		Player.Command("back");
		AssertMainMenu();
	}
}
