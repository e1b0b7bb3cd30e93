namespace AppSQL
{
    /// <summary>
    /// An entry that can be shared to the content API.
    /// </summary>
    public interface IApiContent
    {
        string Name { get; }
        string Description { get; }
        string RawDescription { get; }
        Image Image { get; }
    }
}
