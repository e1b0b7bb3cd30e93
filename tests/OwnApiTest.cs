/*
 * Tests the program's own API, namely feedback, the reply to feedback and the message of the day,
 * plus the voting panel, against a local ApiServer. The constructor starts the server on a free
 * port and points INTERNAL_API_URL at it. Dispose stops the server and restores the variable, so
 * each test has its own server and data folder. Tests seed that folder with Data.Save before
 * booting and read it back with Data.Load to see what the program sent. ThirdStart reboots as the
 * third start so the notices that follow the premium notice can be checked.
 */
using System;
using System.IO;
using System.Linq;
using LocalServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The program's own API (feedback, the reply to it, the message of the day) and the voting panel,
/// against the local server started for each test on a free loopback port.
/// </summary>
public class OwnApiTest : IDisposable {

	/// <summary>
	/// A unique temp folder per test instance keeps the server data of different tests apart.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "srv-test-" + Guid.NewGuid().ToString("N"));
	readonly string previousUrl = Environment.GetEnvironmentVariable("INTERNAL_API_URL");
	readonly ApiServer server;

	public OwnApiTest() {
		// Port 0 lets the server take any free port; the port it got is read back from server.Port
		// for the URL.
		server = ApiServer.Start(0, folder, "unused");
		Environment.SetEnvironmentVariable("INTERNAL_API_URL", "http://127.0.0.1:" + server.Port + "/api");
	}

	public void Dispose() {
		server.Stop();
		Environment.SetEnvironmentVariable("INTERNAL_API_URL", previousUrl);
	}

	/// <summary>Starts the program again on the same data as its third start, when the free version
	/// shows the premium notice, and after it the message of the day and the reply.</summary>
	static void ThirdStart() {
		// Setting AppStarts to 2 makes the next boot the third start, where the premium notice
		// shows; Continue Free has to be clicked before the later notices appear.
		InternalSettings.AppStarts = 2;
		Boot.Start(Environment.GetEnvironmentVariable("APP_DATA"));
		Assert.Contains("You are using the free version", Player.Screen());
		Player.Command("click Continue Free");
	}

	static void SendFeedback(string mail, string message) {
		// The first Input: field takes the mail address and the second the message; tests also
		// send an empty mail.
		int[] inputs = Boot.Numbers("Input:");
		Player.Command("type " + inputs[0] + " " + mail);
		Player.Command("type " + inputs[1] + " " + message);
		Player.Command("click Send");
	}

	[Fact]
	public void FeedbackIsStoredAndItsIdKept() {
		PresetApiTest.BootQuiet();
		Player.Command("click Settings");
		Player.Command("click Feedback");
		SendFeedback("me@example.org", "Please add a dark theme");
		Assert.Contains("Thank you! Your feedback has been received!", Player.Screen());
		Data.Feedback sent = Data.Load(folder).feedback.Single();
		// The first stored feedback gets ID 1, and the program keeps that ID in FeedbackID.
		Assert.Equal((1, "me@example.org", "Please add a dark theme"), (sent.id, sent.mail, sent.msg));
		Assert.Equal(1, InternalSettings.FeedbackID);
	}

	[Fact]
	public void FeedbackErrorsKeepTheFormOpen() {
		PresetApiTest.BootQuiet();
		Player.Command("click Settings");
		Player.Command("click Feedback");
		SendFeedback("", "");
		// With an empty message the server's error text is shown as sent back to the program.
		Assert.Contains("Server Responded: \"1337: Missing Message!\"", Player.Screen());
		Player.Command("click Server Responded");
		server.Stop();
		// After the server stops, Boot.Answer serves a fixed reply on its port: a 200 with a
		// non-API body counts as a bad response and a 503 as no response, and each time the form
		// stays open.
		foreach (var (status, body, text) in new[] { (200, "Internal error", "Bad Server response."), (503, "<h1>Service Unavailable</h1>", "Server didn't respond.") }) {
			var page = Boot.Answer(server.Port, status, body);
			SendFeedback("", "Anyone there?");
			Assert.Contains(text, Player.Screen());
			Assert.Contains("(Send)", Player.Screen());
			Player.Command("click " + text);
			page.Stop();
		}
		// With nothing listening, the no-response message shows, and FeedbackID stays -1 because
		// no feedback was received.
		SendFeedback("", "Anyone there?");
		Assert.Contains("Server didn't respond.", Player.Screen());
		Assert.Contains("(Send)", Player.Screen());
		Assert.Equal(-1, InternalSettings.FeedbackID);
	}

	[Fact]
	public void ReplyWaitsForShowMeAndIsThenCleared() {
		// The server holds one reply for feedback ID 7, which the program is given just below.
		new Data { replies = { new Data.Reply { id = 7, message = "A dark theme is planned." } } }.Save(folder);
		PresetApiTest.BootQuiet();
		InternalSettings.FeedbackID = 7;
		ThirdStart();
		Assert.Contains("You received a response to your previously sent feedback.", Player.Screen());
		Player.Command("click Not now");
		// Not now keeps FeedbackID, so the reply is offered again at the next start; closing it
		// after Show me resets the ID to -1.
		Assert.Equal(7, InternalSettings.FeedbackID);
		ThirdStart();
		Player.Command("click Show me");
		Assert.Contains("A dark theme is planned.", Player.Screen());
		Player.Command("click [close] Close");
		Assert.Equal(-1, InternalSettings.FeedbackID);
		Assert.DoesNotContain("Feedback response", Player.Screen());
		// With ID 8 no reply matches, so nothing is offered.
		InternalSettings.FeedbackID = 8;
		ThirdStart();
		Assert.DoesNotContain("Feedback response", Player.Screen());
	}

	[Fact]
	public void MessageOfTheDayShowsAtStartAndAfterThePremiumNoticeUntilClosed() {
		// Only message 2 is shown, not message 1; closing it stores 2 in LastMotdID and it does
		// not show on the next start.
		new Data { motds = {
			new Data.Motd { id = 1, title = "Old", message = "Old news" },
			new Data.Motd { id = 2, title = "New presets", message = "Twenty new toys" },
		} }.Save(folder);
		Boot.Fresh(true);
		Assert.Contains("These notifications will guide you through the app.", Player.Screen());
		Assert.Contains("Twenty new toys", Player.Screen());
		ThirdStart();
		string screen = Player.Screen();
		Assert.Contains("New presets", screen);
		Assert.Contains("Twenty new toys", screen);
		Assert.DoesNotContain("Old news", screen);
		Player.Command("click [close] Close");
		Assert.Equal(2, InternalSettings.LastMotdID);
		ThirdStart();
		Assert.DoesNotContain("Twenty new toys", Player.Screen());
	}

	/// <summary>Boots, marks the first aftercare as seen and comes back to the main menu.</summary>
	static void VotingPanel() {
		// With SeenAftercare set, going from Settings back to the main menu brings up the voting
		// panel.
		Engine.GetInstance().settings.Add("SeenAftercare", true);
		Player.Command("click Settings");
		Player.Command("back");
		Assert.Contains("Do you like this App?", Player.Screen());
	}

	[Fact]
	public void LikeLeadsToTheStore() {
		PresetApiTest.BootQuiet();
		VotingPanel();
		Player.Command("click Yes");
		Assert.Contains("Why not leave a Rating?", Player.Screen());
		TextWriter console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try {
			Player.Command("click Rate");
		} finally {
			Console.SetOut(console);
		}
		// Rate prints the store Open URL line, sets Voted and closes the panel.
		Assert.Contains("Open URL: market://details?id=com.example.app", printed.ToString());
		Assert.True(Engine.GetInstance().settings.GetBool("Voted"));
		Assert.DoesNotContain("Do you like this App?", Player.Screen());
	}

	[Fact]
	public void DislikeLeadsToFeedbackAndDismissStoresNoVote() {
		PresetApiTest.BootQuiet();
		VotingPanel();
		Player.Command("click No");
		Assert.Contains("Why not leave some Feedback?", Player.Screen());
		Player.Command("click [note] Feedback");
		SendFeedback("", "Too many ads");
		Assert.True(Engine.GetInstance().settings.GetBool("Voted"));
		Assert.Equal("Too many ads", Data.Load(folder).feedback.Single().msg);
		foreach (string answer in new[] { "Yes", "No" }) {
			// Voted is removed before each round so the panel shows again; Dismiss after either
			// answer stores no vote.
			Engine.GetInstance().settings.Remove("Voted");
			VotingPanel();
			Player.Command("click " + answer);
			Player.Command("click Dismiss");
			Assert.False(Engine.GetInstance().settings.GetBool("Voted"));
			Assert.DoesNotContain("Do you like this App?", Player.Screen());
		}
	}
}
