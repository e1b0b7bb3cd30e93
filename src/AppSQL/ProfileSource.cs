namespace AppSQL
{
    /// <summary>
    /// Which table a Profiles collection reads.
    /// </summary>
    public enum ProfileSource
    {
        None,
        Profiles,
    }
}
