using UnityEngine;

/// <summary>
/// A grid layout.
/// </summary>
public interface IGrid<T>
{
    T SetCellSize(Vector2 value);
    Vector2 GetCellSize();
    T SetSpacing(Vector2 value);
    Vector2 GetSpacing();
}
