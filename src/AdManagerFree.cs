/*
 * Shows AdMob banners and interstitials through the Android controller singleton, and lifts the
 * main content by the banner height while a banner is loaded. Start must run first to set up the
 * controller and preload an interstitial, and each failed or closed interstitial loads the next
 * one. Rotation recomputes the height and recreates the banner.
 */
using UnityEngine;

public class AdManagerFree : AppUtils, IAdManager {

	public float[] adDelays;

	GoogleMobileAdBanner banner;
	protected float bannerHeight;
	bool mayDisplayInterstitial = true;

	public void Start ()
	{
		// Android controller init
		SA_Singleton<AndroidAdMobController>.Instance.Init( "YOUR_ADMOB_BANNER_UNIT_ID" );
		
		// Interstitials setup
		SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID( "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" );
		
		// Adding initial event handlers
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading += GoogleInterstitialFailed;
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += GoogleInterstitialClosed;
		
		SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}

	public void GoogleBannerLoaded(GoogleMobileAdBanner banner)
	{
		// Uses the height last set by OnScreenRotate, which is zero until a rotation is reported.
		ResizeApp (bannerHeight);
	}

    public void GoogleBannerFailed(GoogleMobileAdBanner banner)
    {
		// The failed banner is destroyed, and its replacement gets the same handlers.
		HideGoogleBanner ();
		ShowGoogleBanner ();
	}
	
	public void GoogleInterstitialFailed()
	{
		SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}
	
	public void GoogleInterstitialClosed()
	{
		SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}

	public void OnScreenRotate (bool isLandscape)
	{
		if (isLandscape) {
			// For example, with ScreenScale 1 and a screen height of 960, this gives 1 / 960 * 96
			// = 0.1.
			bannerHeight = (GetEngine().settings.ScreenScale / (float) Screen.height) * 96f;
		} else {
			bannerHeight = (GetEngine().settings.ScreenScale / (float) Screen.width) * 150f;
		}

		HideGoogleBanner ();
		ShowGoogleBanner ();
	}

	public void ResizeApp (float size)
	{
		// Raises the bottom edge of the main content so the banner does not cover it.
		GetEngine.Invoke ().GetMainContent().offsetMin = new Vector2 (0, size);
	}

	public void TryInterstitial ()
	{
		if (mayDisplayInterstitial && Randomize.Int(101) < 10) {
			ShowGoogleInterstitial();
			mayDisplayInterstitial = false;
			// Unity's Invoke looks up the method by name, so renaming ReEnableInterstitial stops
			// the 300-second block from ever lifting.
			Invoke ("ReEnableInterstitial", 300f);
		}
	}

	void ReEnableInterstitial ()
	{
		mayDisplayInterstitial = true;
	}
	
	public void ShowGoogleInterstitial ()
	{
		SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
	}

	public void ShowGoogleBanner ()
	{
		banner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner( TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER );
		
		// Set delegates for banner
		banner.OnLoadedAction += GoogleBannerLoaded;
		banner.OnFailedLoadingAction += GoogleBannerFailed;
	}
	
	public void HideGoogleBanner ()
	{
		// Don't forget to destry banner when it's not nada
		if (banner != null) {
			banner.Hide ();
			SA_Singleton<AndroidAdMobController>.Instance.DestroyBanner (banner.id);
			// Puts the content back at the bottom once the banner is gone.
			ResizeApp (0f);
		}
	}

}
