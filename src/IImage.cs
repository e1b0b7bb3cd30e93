/// <summary>
/// A view showing an image of the database.
/// </summary>
public interface IImage<T>
{
    T SetImage(AppSQL.Image value);
    AppSQL.Image GetImage();
}
