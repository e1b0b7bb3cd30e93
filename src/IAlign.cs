using UnityEngine;

/// <summary>
/// A view whose text alignment can be set.
/// </summary>
public interface IAlign<T>
{
    T SetAlign(TextAnchor value);
    TextAnchor GetAlign();
}
