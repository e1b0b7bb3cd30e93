namespace AppSQL
{
    /// <summary>
    /// A row of the database. ID is 0 while the object is unsaved; DBID is then a NULL, otherwise
    /// the ID, so it can be bound directly as a foreign key.
    /// </summary>
    public interface IDBObject
    {
        int ID { get; }
        object DBID { get; }
    }
}
