// Stand-in for the Android native plug-in's banner handle. The banner counts as loaded at once:
// a handler added to OnLoadedAction is called right away; OnFailedLoadingAction is never raised.
using System;

public class GoogleMobileAdBanner {

	public readonly int id;

	public GoogleMobileAdBanner(int id) {
		this.id = id;
	}

	public event Action<GoogleMobileAdBanner> OnLoadedAction {
		add { value(this); }
		remove {}
	}

	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction {
		add {}
		remove {}
	}

	public void Hide() {}
}
