// Stand-in for the phone's gallery and camera pickers. The gallery returns the image file named
// in the environment setting APP_GALLERY; there is no camera.
using System;
using System.IO;
using UnityEngine;

public static class DevicePictures {

	/// <summary>
	/// Calls done with the APP_GALLERY image, or with null when it is unset or unreadable.
	/// </summary>
	public static void FromGallery(Action<Texture2D> done) {
		Texture2D texture = null;
		try {
			string path = Environment.GetEnvironmentVariable("APP_GALLERY");
			if (!string.IsNullOrEmpty(path)) {
				texture = new Texture2D(2, 2);
				if (!texture.LoadImage(File.ReadAllBytes(path))) texture = null;
			}
		} catch (IOException) {
			texture = null;
		} catch (UnauthorizedAccessException) {
			texture = null;
		}
		done(texture);
	}

	/// <summary>
	/// There is no camera: calls done with null.
	/// </summary>
	public static void FromCamera(Action<Texture2D> done) {
		done(null);
	}
}
