namespace AppSQL
{
    /// <summary>
    /// A saved reference to a database row; only the ID is kept.
    /// </summary>
    public interface ISerial
    {
        int ID { get; set; }
    }
}
