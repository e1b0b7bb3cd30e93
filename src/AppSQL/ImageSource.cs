namespace AppSQL
{
    /// <summary>
    /// Which images an Images collection loads. BuildIn loads every row of the Images table;
    /// Images is another name for it, which is what the callers pass.
    /// </summary>
    public enum ImageSource
    {
        None,
        BuildIn,
        Images = BuildIn,
    }
}
