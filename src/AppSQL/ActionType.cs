namespace AppSQL
{
    /// <summary>
    /// Unit of an action's or rule's Value. Stored as an int and used as an index into
    /// Language.ACTIONTYPES and ACTIONTYPESHORTS, so the order must stay as it is; the names are
    /// also exchanged with the content API.
    /// </summary>
    public enum ActionType
    {
        None,
        Times,
        Seconds,
        Minutes,
        Hours,
        Days,
    }
}
