namespace AppSQL
{
    /// <summary>
    /// Which table a Regulations collection reads and writes.
    /// </summary>
    public enum RegulationSource
    {
        None,
        Regulations,
        Profiles,
    }
}
