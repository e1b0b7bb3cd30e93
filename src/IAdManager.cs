/// <summary>
/// Shows ads in the free version. TryInterstitial may show a full-screen ad; OnScreenRotate lets
/// the banner and the app area follow the orientation.
/// </summary>
public interface IAdManager
{
    void TryInterstitial();
    void OnScreenRotate(bool isLandscape);
}
