/// <summary>
/// Modal view that differs from ModalView only in using the fullscreen modal prefab.
/// </summary>
public class FullscreenModalView : ModalView
{

	public FullscreenModalView() { prefabPath = "Layouts/FullscreenModal"; }

}
