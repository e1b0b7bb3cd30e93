/*
 * Builds API address strings for the WORD base from a per-type base URL, optionally followed by a
 * slash and the endpoint name in lower case.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIURL : WORD {
	public APIURL (ApiType TYPE) : base (URLs [TYPE]) {

	}

	public APIURL (ApiType type, Endpoint endpoint) : base (URLs [type] + "/" + endpoint.ToString ().ToLower ()) {

	}

	public APIURL (string apiurl, Endpoint endpoint) : base (apiurl + "/" + endpoint.ToString ().ToLower ()) {

	}

	/// <summary>
	/// Rebuilt on every read, and holds External only when engine settings exist, so using External
	/// before that throws KeyNotFoundException.
	/// </summary>
	static Dictionary<ApiType, string> URLs {
		get {

			Dictionary<ApiType, string> url = new Dictionary<ApiType, string> ();

			url [ApiType.Internal] = Configuration.GetInstance().Internal_API_URL; 


			if (Engine.GetInstance ().settings != null) {
				url [ApiType.External] = Engine.GetInstance ().settings.ApiURL;
			}

			return url;
		}
	}

}
