namespace AppSQL
{
    /// <summary>
    /// An entry that a Sortable list can order by name, description or category.
    /// </summary>
    public interface ISortable
    {
        string Name { get; }
        string Description { get; }
        Category Category { get; }
    }
}
