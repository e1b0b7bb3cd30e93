/// <summary>
/// A layout with spacing between its children.
/// </summary>
public interface ISpacing<T>
{
    T SetSpacing(float value);
    float GetSpacing();
}
