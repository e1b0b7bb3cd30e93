namespace AppSQL
{
    /// <summary>
    /// Which table a Positions collection reads and writes.
    /// </summary>
    public enum PositionSource
    {
        None,
        Positions,
        Tools,
        Actions,
        Sessions,
    }
}
