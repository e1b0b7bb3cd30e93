// Stand-in for the Android native plug-in's permission result; the code only logs it.
public class AN_GrantPermissionsResult {

	public override string ToString() {
		return "AN_GrantPermissionsResult: granted";
	}
}
