/// <summary>
/// Sort order of the content lists. settings.SortMethod stores it as an int, and
/// Language.SORT_METHODS is indexed with it, so the order must stay as it is.
/// </summary>
public enum SortType
{
    Name,
    Description,
    Category,
}
