/*
 * Exercises the image screens end to end: each test boots a fresh data folder, seeds image rows
 * straight into AppSQL, then clicks through the text screen with ContentTest's helpers and checks
 * both the screen lines and the stored picture sizes. Gallery hands the picker a generated JPEG
 * through APP_GALLERY for the span of one click. The URL test serves a single picture from a
 * loopback HttpListener. The last test shows that the sort method chosen with the filter button
 * lives in shared settings, so every content list follows it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static ContentTest;

/// <summary>
/// Content › images, the picture sources of every form (gallery, URL, camera, existing), the full
/// screen view of a list picture and the shared sort order.
/// </summary>
public class ContentImageTest {

	/// <summary>Presses Gallery with a w×h picture file as the phone's gallery.</summary>
	public static void Gallery(int width, int height) {
		string file = Path.Combine(Environment.GetEnvironmentVariable("APP_DATA"), "gallery.jpg");
		File.WriteAllBytes(file, new Texture2D(width, height).EncodeToJPG());
		Environment.SetEnvironmentVariable("APP_GALLERY", file);
		// Cleared in finally so that a later Gallery press, in this test or another, cannot pick
		// up a stale file, even when the click throws.
		try { Click("(Gallery)"); } finally { Environment.SetEnvironmentVariable("APP_GALLERY", null); }
	}

	static int SeedImage(int width, int height) {
		// A blank generated texture is enough. On a fresh folder the first call gets ID 1 and the
		// second ID 2, which the screen and width checks below rely on.
		AppSQL.Image image = new AppSQL.Image(new TextureImage(new Texture2D(width, height)));
		new AppSQL.Images().Add(image);
		return image.ID;
	}

	static int Width(int imageId) {
		return new AppSQL.Image(imageId).GetLargeImage().texture.width;
	}

	[Fact]
	public void ImagesAreRenamedReplacedAndDeleted() {
		Boot.Fresh();
		SeedImage(64, 64);
		SeedImage(64, 64);
		Player.Command("click Content");
		Player.Command("click Images");
		Assert.Contains("(#1 Database ID: 1)", Player.Screen());
		Click("#1 Database");
		Type("Input: #1", "Be");
		Click("(Accept)");
		Click("Name is too short!");
		Type("Input: Be", "Beach");
		Click("(Replace");
		Gallery(300, 200);
		Click("(Accept)");
		Assert.Contains("(Beach Database ID: 1)", Player.Screen());
		Assert.Equal(300, Width(1));
		Assert.Equal(2, new AppSQL.Images(AppSQL.ImageSource.Images).Count);
		Click("#2 Database");
		Type("Input: #2", "Beach");
		Click("(Accept)");
		Click("Name \"Beach\" exists already!");
		Click("(Cancel)");
		Delete("Beach");
		Assert.Equal("#2", Assert.Single(new AppSQL.Images(AppSQL.ImageSource.Images)).Name);
	}

	[Fact]
	public void PicturesComeFromUrlCameraOrAnExistingImageWithinMaxResolution() {
		Boot.Fresh();
		Engine.GetInstance().settings.MaxImageResolution = 300;
		SeedImage(64, 64);
		// Binding to port 0 lets the system choose a free port, which is read and then released so
		// the HttpListener can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// Answers exactly one request, whatever its path, with a 600×200 JPEG.
		Task.Run(() => {
			HttpListenerContext context = server.GetContext();
			byte[] body = new Texture2D(600, 200).EncodeToJPG();
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		});
		try {
			Player.Command("click Content");
			Player.Command("click Locations");
			Click("[add]");
			Type("<Name>", "Beach");
			Click("chosen yet");
			Click("(Camera)");
			Assert.Contains("Failed to load image", Player.Screen());
			Click("(URL)");
			Type("<URL...>", "http://127.0.0.1:" + port + "/beach.jpg");
			Click("(OK)");
		} finally {
			server.Stop();
		}
		// Image 2 is the download: 600 pixels wide at the source, stored at the MaxImageResolution
		// of 300 set above.
		Assert.Equal(300, Width(2));
		Player.Command("click " + (Num("(URL)") + 2));
		Click("(Accept)");
		// The location ends up with image 1, the seeded one, rather than the downloaded image 2.
		Assert.Equal(1, new AppSQL.Locations(AppSQL.LocationSource.Locations)[0].Image.ID);
	}

	[Fact]
	public void ListPictureOpensFullScreenZoomsAndCloses() {
		Boot.Fresh();
		Seed("Tools", "Rope", "ImageID", SeedImage(600, 300));
		Player.Command("click Content");
		Player.Command("click Toys");
		Click("openViewButton");
		Assert.Contains("[image 600x300]", Player.Screen());
		Player.Command("pinch 100");
		ImageView view = Assert.Single(Engine.GetInstance().GetModalHolder().GetComponentsInChildren<ImageView>());
		Assert.True(view.GetScale() > 1f);
		Click("(buttonComponent)");
		Assert.DoesNotContain("[image 600x300]", Player.Screen());
	}

	[Fact]
	public void FilterCyclesOneSortMethodThatEveryListFollows() {
		Boot.Fresh();
		int beta = Seed("Categories", "Beta");
		int alpha = Seed("Categories", "Aaa");
		Seed("Tools", "Alpha", "CategoryID", beta);
		Seed("Tools", "Bravo", "CategoryID", alpha);
		// Alpha gets the description 'Alphaz' and Bravo gets 'a', so sorting by description
		// reverses the name order.
		new AppSQL.Query(" UPDATE Tools SET Description=Name||'z' WHERE Name='Alpha' ").Execute();
		new AppSQL.Query(" UPDATE Tools SET Description='a' WHERE Name='Bravo' ").Execute();
		Seed("Positions", "Kneeling");
		Player.Command("click Content");
		Player.Command("click Toys");
		Assert.True(Num("(Alpha") < Num("(Bravo"));
		Click("([filter])");
		Assert.Contains("Method: Description", Player.Screen());
		Assert.True(Num("(Bravo") < Num("(Alpha"));
		Click("([filter])");
		// Category groups start collapsed, so both headers are opened to show their rows: Aaa
		// holds Bravo and Beta holds Alpha.
		Click("[category] Aaa");
		Click("[category] Beta");
		Assert.True(Num("Aaa") < Num("(Bravo") && Num("(Bravo") < Num("Beta") && Num("Beta") < Num("(Alpha"));
		Assert.Equal(2, Engine.GetInstance().settings.SortMethod);
		Player.Command("back");
		Player.Command("click Positions");
		// Positions opens in the method chosen under Toys, and one more press wraps the cycle from
		// Category back to Name.
		Assert.Contains("Method: Category", Player.Screen());
		Click("([filter])");
		Assert.Contains("Method: Name", Player.Screen());
	}
}
