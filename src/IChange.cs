using UnityEngine.Events;

/// <summary>
/// A view that reports changes of its value of type V.
/// </summary>
public interface IChange<T, V>
{
    T OnChange(UnityAction<V> value);
}
