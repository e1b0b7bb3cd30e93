// Stand-in for the Android native plug-in's AdMob controller. Nothing is loaded from a network:
// a shown interstitial or banner prints one line on the text screen, and no failure is raised.
using System;
using UnityEngine;

public class AndroidAdMobController {

	int nextBannerId = 1;
	bool bannerShown;

	/// <summary>
	/// Never raised: nothing fails to load.
	/// </summary>
	public event Action OnInterstitialFailedLoading { add {} remove {} }
	public event Action OnInterstitialClosed;

	public void Init(string bannerUnitId) {}

	public void SetInterstisialsUnitID(string unitId) {}

	public void LoadInterstitialAd() {}

	/// <summary>
	/// Prints the ad line, then reports the interstitial as closed.
	/// </summary>
	public void ShowInterstitialAd() {
		Console.Out.WriteLine("[ad: interstitial]");
		if (OnInterstitialClosed != null) OnInterstitialClosed();
	}

	/// <summary>
	/// Returns a banner that counts as loaded. The ad line is printed for the first banner only:
	/// AdManagerFree re-creates it on each OnScreenRotate, and it stays in the same place.
	/// </summary>
	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		if (!bannerShown) Console.Out.WriteLine("[ad: banner]");
		bannerShown = true;
		return new GoogleMobileAdBanner(nextBannerId++);
	}

	public void DestroyBanner(int id) {}
}
