/*
 * One-shot HTTP request view. A Load call sets the token, fills in a parent and starts a
 * coroutine. The coroutine waits for the response, then raises either the text event or, once
 * OnImageLoaded was registered, the texture event, and removes the view. Empty or failed replies
 * and a 10-second limit both go to Timeout, which raises OnTimeout and removes the view. Handlers
 * may be added after the Load call in the same chain, because events and loadImage are only read
 * after the request yields.
 */
using UnityEngine;
using UnityEngine.Events;

public class WebLoaded : UnityEvent <string>{}
public class WebImageLoaded : UnityEvent <Texture2D>{}

public class WebView : View
{

/// Helper Methods //////////////////////////////////////////////////////////////////////////////////	

	WWW webHandler;
	WebLoaded doneEvent = new WebLoaded();
	WebImageLoaded doneImageEvent = new WebImageLoaded();
	UnityEvent onTimeout = new UnityEvent();
	/// <summary>
	/// Set by OnImageLoaded and read after the response, switching the reply from text to texture.
	/// </summary>
	bool loadImage = false;
	/// <summary>
	/// An empty token sends no Authorization header.
	/// </summary>
	string token = string.Empty;
	AppUtils parent;

	System.Collections.IEnumerator LoadFromWebHandler (string url) {

		// Starts the 10-second limit that runs Timeout if the request has not finished.
		Invoke("Timeout", 10);

		if (token.Length > 0) {
			var headers = new System.Collections.Generic.Dictionary <string, string>();
	        headers.Add("Authorization", "Bearer " + token);

			webHandler = new WWW (url, null, headers);
			yield return webHandler;

		} else {
			webHandler = new WWW (url);
			yield return webHandler;

		}

		// A response with no bytes or with an error takes the timeout path, so OnTimeout handlers
		// also run for empty replies and HTTP error statuses.
		if (parent != null && webHandler.bytesDownloaded > 0 && string.IsNullOrEmpty(webHandler.error)) {

			if (loadImage) {
				// A 1x1 placeholder; LoadImageIntoTexture replaces its contents and size with the
				// downloaded image.
				Texture2D texture = new Texture2D (1, 1);

				webHandler.LoadImageIntoTexture(texture);
				doneImageEvent.Invoke(texture);

			} else {
				doneEvent.Invoke(webHandler.text);
			}

			yield return new WaitForEndOfFrame ();
			Remove ();

		} else {
			Timeout();
		}

	}

	System.Collections.IEnumerator LoadFromWebHandler (string url, WWWForm form) {

		Invoke("Timeout", 10);

		if (token.Length > 0) {
			// Keeps the form's own headers and adds or overwrites Authorization.
			var headers = form.headers;
			var formData = form.data;
			headers["Authorization"] = "Bearer " + token;

			webHandler = new WWW (url, formData, headers);
			yield return webHandler;

		} else {
			webHandler = new WWW (url, form);
			yield return webHandler;

		}

		// Callbacks run only while parent is non-null; otherwise the reply takes the timeout path.
		if (parent != null &&  webHandler.bytesDownloaded > 0 && string.IsNullOrEmpty(webHandler.error)) {

			if (loadImage) {
				Texture2D texture = new Texture2D (1, 1);

				webHandler.LoadImageIntoTexture(texture);
				doneImageEvent.Invoke(texture);

			} else {
				doneEvent.Invoke(webHandler.text);
			}

			yield return new WaitForEndOfFrame ();
			Remove ();

		} else {
			Timeout();

		}

	}

	public WebView SetParent(AppUtils parent) {
		this.parent = parent;
		return this;
	}

	public WebView LoadURL (string url) {

		// Without an explicit parent the view is its own parent, so the callbacks still run.
		if (parent == null) {
			parent = this;
		}

		StartCoroutine(LoadFromWebHandler(url));
		return this;
	}

	public WebView LoadURL (string url, WWWForm formData) {

		if (parent == null) {
			parent = this;
		}

		StartCoroutine(LoadFromWebHandler(url, formData));
		return this;
	}

	/// <summary>
	/// Internal calls use the config token and any other type uses the user's settings token; get
	/// is appended as is, so "?id=5" gives the endpoint URL followed by "?id=5".
	/// </summary>
	public WebView LoadAPI (ApiType type, Endpoint endpoint, string get="") {
		
		if (type == ApiType.Internal) {
			return SetToken(GetConfig().Internal_API_Token).LoadURL ((string)new APIURL ( ApiType.Internal, endpoint)+get);
		} else {
			return SetToken(GetEngine().settings.ApiToken).LoadURL ((string)new APIURL ( ApiType.External, endpoint)+get);
		}
	}

	public WebView LoadAPI (ApiType type, Endpoint endpoint, WWWForm form, string get="") {
		if (type == ApiType.Internal) {
			return SetToken(GetConfig().Internal_API_Token).LoadURL ((string)new APIURL ( ApiType.Internal, endpoint)+get, form);
		} else {
			return SetToken(GetEngine().settings.ApiToken).LoadURL ((string)new APIURL ( ApiType.External, endpoint)+get, form);
		}
	}
	
	/// <summary>
	/// The URL is used as given; only the token is chosen from keyType.
	/// </summary>
	public WebView LoadCustomAPI (ApiType keyType, string url) {
		if (keyType == ApiType.Internal) {
			return SetToken(GetConfig().Internal_API_Token).LoadURL (url);
		} else {
			return SetToken(GetEngine().settings.ApiToken).LoadURL (url);
		}
	}

	public WebView LoadCustomAPI (ApiType keyType, string url, WWWForm form) {
		if (keyType == ApiType.Internal) {
			return SetToken(GetConfig().Internal_API_Token).LoadURL(url, form);
		} else {
			return SetToken(GetEngine().settings.ApiToken).LoadURL(url, form);
		}
	}


	void Timeout () {
		// Cancels the scheduled call, so reaching here on a failed reply does not run Timeout a
		// second time.
		CancelInvoke("Timeout");

		if (parent != null) {
			onTimeout.Invoke();
		}

		// Exceptions from Dispose are swallowed so that Remove always runs.
		try {

			webHandler.Dispose();

		} catch (System.Exception c){}

		Remove ();

	}

/// Event Methods ///////////////////////////////////////////////////////////////////////////////////	

	public WebView OnLoaded (UnityAction <string> eventHandler) {
		doneEvent.AddListener(eventHandler);
		return this;	
	}

	public WebView OnTimeout (UnityAction eventHandler) {
		onTimeout.AddListener(eventHandler);
		return this;	
	}

	public WebView OnImageLoaded (UnityAction <Texture2D> eventHandler) {
		// After this, OnLoaded listeners on the same view receive nothing, because the reply is
		// delivered only as a texture.
		loadImage = true;
		doneImageEvent.AddListener(eventHandler);
		return this;	
	}

	public WebView SetToken (string token) {
		this.token = token;
		return this;
	}

}
