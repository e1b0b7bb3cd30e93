/// <summary>
/// A layout whose content can be indented from the left.
/// </summary>
public interface IIndent<T>
{
    T SetIndent(int value);
    int GetIndent();
}
