/*
 * Exposes spacing and padding of the HorizontalLayoutGroup on this view's root; setters return the
 * view for chaining, and each call fetches the component again.
 */
using UnityEngine.UI;
using UnityEngine;


public class HorizontalLayoutView : View, ISpacing <HorizontalLayoutView>, IPadding <HorizontalLayoutView>
{
	public HorizontalLayoutView() { prefabPath = "Layouts/Horizontal"; }

	public HorizontalLayoutView SetSpacing(float value) {
		GetComponent<HorizontalLayoutGroup>().spacing = value;
		return this;	
	}

	/// <summary>
	/// Reads the live value from the group, so it reflects changes made elsewhere.
	/// </summary>
	public float GetSpacing() {
		return GetComponent<HorizontalLayoutGroup>().spacing;
	}

	public HorizontalLayoutView SetPadding(RectOffset value) {
		GetComponent<HorizontalLayoutGroup>().padding = value;
		return this;	
	}

	public RectOffset GetPadding(RectOffset value) {
		return GetComponent<HorizontalLayoutGroup>().padding;
	}

}
