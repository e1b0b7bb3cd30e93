using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using System.Reflection;
using UnityEngine;
using Xunit;

// One collection, run in order: the program keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the program through start's scene builder, as a new start of the app would.
/// </summary>
public static class Boot {

	/// <summary>
	/// Starts the program on a fresh APP_DATA folder and returns the folder. The welcome tour of
	/// the first start is tapped away, notice by notice, unless keepTour.
	/// </summary>
	public static string Fresh(bool keepTour = false) {
		string data = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// Keeps the program's own API on this machine: a closed local port unless a test sets it.
		if (Environment.GetEnvironmentVariable("INTERNAL_API_URL") == null) {
			Environment.SetEnvironmentVariable("INTERNAL_API_URL", "http://127.0.0.1:9/api");
		}
		Start(data);
		if (!keepTour) {
			Commands("click \"Welcome to\"", "click \"help popups\"", "click \"online manual\"");
		}
		return data;
	}

	/// <summary>
	/// Starts the program on the given APP_DATA folder. The static session and settings.json
	/// holders are emptied first, as a new process would have them.
	/// </summary>
	public static void Start(string data) {
		Environment.SetEnvironmentVariable("APP_DATA", data);
		typeof(InternalSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		AppSQL.TempData.profile = new AppSQL.Profile();
		AppSQL.TempData.Reset();
		Player.Reset();
		Program.BuildScene();
		Player.RunUntilIdle();
	}

	/// <summary>Numbers of the screen's elements whose line contains part, in screen order.</summary>
	public static int[] Numbers(string part) {
		return Player.Screen().Split('\n').Where(l => l.Contains(part))
			.Select(l => Regex.Match(l, @"^\[(\d+)\]")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	/// <summary>A web server on the loopback port that answers every request with status and body.</summary>
	public static HttpListener Answer(int port, int status, string body) {
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => {
			try {
				while (true) {
					HttpListenerContext context = listener.GetContext();
					context.Response.StatusCode = status;
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			} catch (Exception) {
				// Stopped.
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	/// <summary>Runs text-screen commands in order.</summary>
	public static void Commands(params string[] lines) {
		foreach (string line in lines) {
			Player.Command(line);
		}
	}
}
