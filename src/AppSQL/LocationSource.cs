namespace AppSQL
{
    /// <summary>
    /// Which table a Locations collection reads and writes.
    /// </summary>
    public enum LocationSource
    {
        None,
        Locations,
        Tools,
    }
}
