/*
 * Panel whose background color comes from its Image and whose padding and indent come from its
 * VerticalLayoutGroup. The indent is the padding's left value, so the two settings share storage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelView : View, IColor <PanelView>, IPadding<PanelView>, IIndent<PanelView>
{
	// Prefab-Path
	public PanelView() { prefabPath = "Layouts/Panel"; }

	// Methods:

	public PanelView SetPadding(RectOffset value) {
		GetComponent<VerticalLayoutGroup>().padding = value;
		return this;	
	}

	/// <summary>
	/// Tints the panel's background Image.
	/// </summary>
	public PanelView SetColor(Color value) {
		GetComponent<Image>().color = value;
		return this;	
	}

	public RectOffset GetPadding(RectOffset value) {
		return GetComponent<VerticalLayoutGroup>().padding;
	}

	public Color GetColor(Color value) {
		return GetComponent<Image>().color;
	}

	/// <summary>
	/// Changes left inside the current RectOffset; a later SetPadding replaces the whole offset,
	/// and with it this indent.
	/// </summary>
	public PanelView SetIndent(int value) {
		GetComponent<VerticalLayoutGroup>().padding.left = value;
		return this;
	}

	public int GetIndent() {
		return GetComponent<VerticalLayoutGroup>().padding.left;
	}

}
