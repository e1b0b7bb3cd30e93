/*
 * Vertical layout view exposing the spacing, padding and indent of its VerticalLayoutGroup. It can
 * also collapse itself by disabling the group and flattening its Y scale. Hide caches the group in
 * layout and Show reuses that cache, so Show depends on Hide having run at least once. visible
 * records the current state for Toggle.
 */
using UnityEngine.UI;
using UnityEngine;

public class VerticalLayoutView : View, ISpacing <VerticalLayoutView>, IPadding <VerticalLayoutView>, IIndent <VerticalLayoutView>
{

	public VerticalLayoutView() { prefabPath = "Layouts/Vertical"; }

	public VerticalLayoutView SetSpacing(float value) {
		GetComponent<VerticalLayoutGroup>().spacing = value;
		return this;	
	}

	public float GetSpacing() {
		return GetComponent<VerticalLayoutGroup>().spacing;
	}


	public VerticalLayoutView SetPadding(RectOffset value) {
		GetComponent<VerticalLayoutGroup>().padding = value;
		return this;	
	}

	public RectOffset GetPadding(RectOffset value) {
		return GetComponent<VerticalLayoutGroup>().padding;
	}


	/// <summary>
	/// Indent is the padding's left value, so SetPadding overwrites it.
	/// </summary>
	public VerticalLayoutView SetIndent(int value) {
		GetComponent<VerticalLayoutGroup>().padding.left = value;
		return this;
	}

	public int GetIndent() {
		return GetComponent<VerticalLayoutGroup>().padding.left;
	}

	/// <summary>
	/// Filled by Hide and read by Show.
	/// </summary>
	VerticalLayoutGroup layout;
	bool visible = true;

	public VerticalLayoutView Hide() {
		layout = GetComponent<VerticalLayoutGroup>();
		layout.enabled = false;
		// A Y scale of 0 draws the view flat while it stays active.
		GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
		visible = false;
		return this;	
	}

	public VerticalLayoutView Show() {
		layout.enabled = true;
		GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		visible = true;
		return this;	
	}

	/// <summary>
	/// Returns the new state: when visible, it hides and returns false.
	/// </summary>
	public bool Toggle() {
		if (visible) {
			Hide();
		} else {
			Show();
		}
		return visible;
	}

}
