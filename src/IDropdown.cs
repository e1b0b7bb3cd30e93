/// <summary>
/// A drop-down list whose options carry an int key.
/// </summary>
public interface IDropdown<T>
{
    T AddOption(int key, string value);
}
