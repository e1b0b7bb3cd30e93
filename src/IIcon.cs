/// <summary>
/// A view showing an icon (an AppIcon or FontAwesome string).
/// </summary>
public interface IIcon<T>
{
    T SetIcon(string value);
    string GetIcon();
}
