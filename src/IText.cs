/// <summary>
/// A view showing a text.
/// </summary>
public interface IText<T>
{
    T SetText(string value);
    string GetText();
}
