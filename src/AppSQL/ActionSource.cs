namespace AppSQL
{
    /// <summary>
    /// Which table an Actions collection reads and writes.
    /// </summary>
    public enum ActionSource
    {
        None,
        Actions,
        Tools,
        Positions,
        Sessions,
        HardLimits,
        SoftLimits,
    }
}
