// Stand-in for the Android native plug-in's SA_Singleton<T>: the code only reads Instance.
public class SA_Singleton<T> where T : class, new() {

	static T instance;

	/// <summary>
	/// The one instance of T, created on first use.
	/// </summary>
	public static T Instance {
		get { return instance ?? (instance = new T()); }
	}
}
