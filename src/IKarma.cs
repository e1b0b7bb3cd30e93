/// <summary>
/// A view showing a karma value.
/// </summary>
public interface IKarma<T>
{
    T SetKarma(int value);
    int GetKarma();
}
