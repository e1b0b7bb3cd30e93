using System;
using System.IO;
using UnityEngine;
using Xunit;

// One collection, run in order: the program keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the program through start's scene builder with a fresh APP_DATA folder.
/// </summary>
public static class Boot {

	public static string Fresh() {
		string data = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("APP_DATA", data);
		// Keeps the program's own API on this machine: a closed local port unless a test sets it.
		if (Environment.GetEnvironmentVariable("INTERNAL_API_URL") == null) {
			Environment.SetEnvironmentVariable("INTERNAL_API_URL", "http://127.0.0.1:9/api");
		}
		Player.Reset();
		Program.BuildScene();
		Player.RunUntilIdle();
		return data;
	}
}
