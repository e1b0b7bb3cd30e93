using UnityEngine;

/// <summary>
/// A layout with padding. The getter takes a parameter that its implementers ignore.
/// </summary>
public interface IPadding<T>
{
    T SetPadding(RectOffset value);
    RectOffset GetPadding(RectOffset value);
}
