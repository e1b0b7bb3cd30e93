/// <summary>
/// Marks a view as an on/off toggle; its value and change event come from IValue and IChange.
/// </summary>
public interface IToggle<T>
{
}
