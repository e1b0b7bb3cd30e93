using UnityEngine.Events;

/// <summary>
/// A view that can be clicked.
/// </summary>
public interface IButton<T>
{
    T OnClick(UnityAction value);
}
