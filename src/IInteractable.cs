/// <summary>
/// A view that can be disabled.
/// </summary>
public interface IInteractable<T>
{
    T SetInteractable(bool value);
    bool GetInteractable();
}
