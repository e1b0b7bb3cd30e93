// Stand-in for the Android native plug-in's permission manager: every permission is granted.
using System;

public class PermissionsManager {

	static Action<AN_GrantPermissionsResult> completed;

	public static PermissionsManager Instance { get; } = new PermissionsManager();

	public static bool IsPermissionGranted(AN_ManifestPermission permission) {
		return true;
	}

	/// <summary>
	/// Registers the callback for the next request's result.
	/// </summary>
	public static void OnPermissionRequestCompleted(Action<AN_GrantPermissionsResult> callback) {
		completed = callback;
	}

	/// <summary>
	/// Grants at once and reports the result to the registered callback.
	/// </summary>
	public void RequestPermissions(AN_ManifestPermission[] permissions) {
		if (completed != null) completed(new AN_GrantPermissionsResult());
	}
}
