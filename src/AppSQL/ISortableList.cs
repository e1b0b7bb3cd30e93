namespace AppSQL
{
    /// <summary>
    /// Non-generic face of Sortable, so that the global SortAsc extension can return the caller's
    /// own list type (Rules, Tools, ...) instead of Sortable.
    /// </summary>
    public interface ISortableList
    {
        void SortBy(SortType type);
    }
}
