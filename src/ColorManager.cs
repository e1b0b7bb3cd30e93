using UnityEngine;

/// <summary>
/// {CLASS} Palette of the category colours offered when a category is created.
/// </summary>
public class ColorManager : MonoBehaviour {
    /// <summary>
    /// Twelve clearly distinct colours. Categories store the chosen one as r;g;b, so alpha is
    /// always 1.
    /// </summary>
    public Color[] colors = new Color[] {
        new Color(0.90f, 0.10f, 0.10f), // red
        new Color(1.00f, 0.50f, 0.00f), // orange
        new Color(1.00f, 0.85f, 0.00f), // yellow
        new Color(0.55f, 0.80f, 0.10f), // lime
        new Color(0.10f, 0.60f, 0.20f), // green
        new Color(0.00f, 0.70f, 0.70f), // teal
        new Color(0.20f, 0.70f, 1.00f), // sky blue
        new Color(0.10f, 0.25f, 0.85f), // blue
        new Color(0.45f, 0.20f, 0.75f), // purple
        new Color(0.90f, 0.30f, 0.70f), // pink
        new Color(0.55f, 0.35f, 0.15f), // brown
        new Color(0.50f, 0.50f, 0.50f), // grey
    };
}
