using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a count as tally marks in groups of five, followed by the number, e.g. 7 gives
/// "||||/ ||  (7)".
/// </summary>
public class TallyView : View, IValue<TallyView, int>
{
    public Text textComponent;

    /// <summary>
    /// Beyond this many groups the marks are cut short with "..."; the number stays exact.
    /// </summary>
    private const int maxGroups = 10;

    private int value;

    public TallyView() : base()
    {
        this.prefabPath = "Advanced/Tally";
    }

    public TallyView SetValue(int value)
    {
        this.value = value;
        this.textComponent.text = Tally(value);
        return this;
    }

    public int GetValue()
    {
        return value;
    }

    private static string Tally(int count)
    {
        if (count <= 0)
        {
            return count.ToString();
        }

        StringBuilder marks = new StringBuilder();
        int full = count / 5;
        int rest = count % 5;
        for (int i = 0; i < full && i < maxGroups; i++)
        {
            if (marks.Length > 0) marks.Append(' ');
            marks.Append("||||/");
        }
        if (full > maxGroups)
        {
            marks.Append(" ...");
        }
        else if (rest > 0)
        {
            if (marks.Length > 0) marks.Append(' ');
            marks.Append('|', rest);
        }
        return marks.ToString() + "  (" + count + ")";
    }
}
