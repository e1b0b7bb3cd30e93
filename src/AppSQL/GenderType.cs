namespace AppSQL
{
    /// <summary>
    /// Stored as an int and used as an index into Language.GENDERS, so the order must stay as it
    /// is.
    /// </summary>
    public enum GenderType
    {
        None,
        Male,
        Female,
        Crossdresser,
        Transvestite,
        Male2Female,
        Female2Male,
        Transgender,
        GenderFluid,
        GenderQueer,
        Intersex,
        Butch,
        Femme,
    }
}
