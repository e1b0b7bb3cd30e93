/// <summary>
/// A view with a description line.
/// </summary>
public interface IDescription<T>
{
    T SetDescription(string value);
    string GetDescription();
}
