/// <summary>
/// A view holding a value of type V.
/// </summary>
public interface IValue<T, V>
{
    T SetValue(V value);
    V GetValue();
}
