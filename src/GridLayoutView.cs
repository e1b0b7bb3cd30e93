/*
 * Exposes cell size and spacing of the GridLayoutGroup on this view's root through chainable
 * setters and plain getters.
 */
using UnityEngine.UI;
using UnityEngine;


public class GridLayoutView : View, IGrid <GridLayoutView>
{

	public GridLayoutView() { prefabPath = "Layouts/Grid"; }

	/// <summary>
	/// The prefab root must carry a GridLayoutGroup, because every accessor fetches it with
	/// GetComponent.
	/// </summary>
	public GridLayoutView SetCellSize(Vector2 value) {
		GetComponent<GridLayoutGroup>().cellSize = value;
		return this;	
	}
	
	public Vector2 GetCellSize() {
		return GetComponent<GridLayoutGroup>().cellSize;
	}

	public GridLayoutView SetSpacing(Vector2 value) {
		GetComponent<GridLayoutGroup>().spacing = value;
		return this;	
	}
	
	public Vector2 GetSpacing() {
		return GetComponent<GridLayoutGroup>().spacing;
	}
}
