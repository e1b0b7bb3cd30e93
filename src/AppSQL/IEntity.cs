namespace AppSQL
{
    /// <summary>
    /// A named, user-editable entry (action, location, position, regulation, rule, tool). Name is
    /// the translated text; setting it and RawName work on the stored text. Setting InternalID to 0
    /// makes the next Add insert a new row (used for cloning).
    /// </summary>
    public interface IEntity : IDBObject
    {
        string Name { get; set; }
        string RawName { get; }
        string Description { get; }
        Image Image { get; }
        int InternalID { set; }
    }
}
