namespace AppSQL
{
    /// <summary>
    /// Stored as an int and used as an index into Language.ROLETYPES, so the order must stay as it
    /// is; new roles go at the end.
    /// </summary>
    public enum RoleType
    {
        None,
        Dominant,
        Domme,
        Switch,
        Submissive,
        Master,
        Mistress,
        Slave,
        Top,
        Bottom,
        Sadist,
        Masochist,
        Sadomasochist,
        Kinkster,
        Fetishist,
        Hedonist,
        Swinger,
        Voyeur,
        Princess,
        Slut,
        Doll,
        Sissy,
        Rigger,
        LeatherMan,
        LeatherWoman,
        Bootblack,
        Primal,
        Cuckold,
        Cuckqueen,
        Ageplayer,
        Daddy,
        Mommby,
        Brat,
        Baby,
        Pet,
        Kitten,
        Pony,
        Vanilla,
        Undecided,
    }
}
