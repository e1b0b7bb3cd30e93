/// <summary>
/// A view with a title line.
/// </summary>
public interface ITitle<T>
{
    T SetTitle(string value);
    string GetTitle();
}
