namespace AppSQL
{
    /// <summary>
    /// Which table a Rules collection reads and writes.
    /// </summary>
    public enum RuleSource
    {
        None,
        Rules,
        Tools,
    }
}
