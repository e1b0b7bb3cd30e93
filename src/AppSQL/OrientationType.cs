namespace AppSQL
{
    /// <summary>
    /// Stored as an int and used as an index into Language.ORIENTATIONTYPES, so the order must
    /// stay as it is.
    /// </summary>
    public enum OrientationType
    {
        None,
        Straight,
        Heteroflexible,
        Bisexual,
        Homoflexible,
        Gay,
        Lesbian,
        Queer,
        Pansexual,
        Evolving,
        Asexual,
        Unsure,
    }
}
