using UnityEngine;

/// <summary>
/// A view with a background colour. The getter takes a parameter that its implementer ignores.
/// </summary>
public interface IColor<T>
{
    T SetColor(Color value);
    Color GetColor(Color value);
}
