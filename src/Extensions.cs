using UnityEngine;

/// <summary>
/// Extension methods for code that has no `using AppSQL`, so this class is global.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Wraps text in a rich-text colour tag of this colour, as Language.Colorize does.
    /// </summary>
    public static string Colorize(this Color c, string text)
    {
        return Engine.GetInstance().Translate().Colorize(c, text);
    }

    /// <summary>
    /// Sorts the list in place (stable) and returns it as its own type, so both
    /// `rules = new Rules(..).SortAsc(..)` and a plain `rules.SortAsc(..);` work.
    /// </summary>
    public static L SortAsc<L>(this L list, SortType type) where L : AppSQL.ISortableList
    {
        list.SortBy(type);
        return list;
    }
}
