// The host's part: builds the objects the Unity scene would hold and runs the stand-in player
// on the text screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Builds the scene: one root object with Configuration, CanvasScaler, AdManagerFree, Engine
	/// and Database, in that order (Start runs in the order of adding: Configuration registers its
	/// instance first, and Database.Start, which brings the database online, runs last). Tests
	/// boot the same way.
	/// </summary>
	public static GameObject BuildScene() {
		Application.bundleIdentifier = "com.example.app";
		Application.version = "1.0";

		GameObject root = new GameObject("Canvas");

		// The inspector values of the scene.
		Configuration config = root.AddComponent<Configuration>();
		config.bundleVersion = "1.0";
		config.bundleVersionCode = 1;
		// The program's own API stays on this machine. The form Configuration.ConvertFromBase64
		// reads: Base64 parts joined last to first; one part is enough.
		string internalApiUrl = Environment.GetEnvironmentVariable("INTERNAL_API_URL");
		if (string.IsNullOrEmpty(internalApiUrl)) {
			internalApiUrl = "http://127.0.0.1:8091/api";
		}
		config.Internal_API_URL_Base = new List<string> { Convert.ToBase64String(Encoding.UTF8.GetBytes(internalApiUrl)) };

		root.AddComponent<CanvasScaler>();
		root.AddComponent<AdManagerFree>();
		root.AddComponent<Engine>();
		root.AddComponent<AppSQL.Database>();
		return root;
	}

	public static void Main() {
		BuildScene();
		Player.Run(Console.In, Console.Out);
	}
}
