namespace AppSQL
{
    /// <summary>
    /// Which categories a Categories collection loads. BuildIn loads every row of the
    /// Categories table; Categories is another name for it, which is what the callers pass.
    /// </summary>
    public enum CategorySource
    {
        None,
        BuildIn,
        Categories = BuildIn,
    }
}
