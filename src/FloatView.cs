/// <summary>
/// View that only sets its prefab path to the float layout.
/// </summary>
public class FloatView : View
{

	public FloatView() { prefabPath = "Layouts/Float"; }

}
