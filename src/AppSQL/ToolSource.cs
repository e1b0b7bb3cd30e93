namespace AppSQL
{
    /// <summary>
    /// Which table a Tools collection reads and writes.
    /// </summary>
    public enum ToolSource
    {
        None,
        Tools,
        Rules,
        Locations,
        Actions,
        Positions,
    }
}
