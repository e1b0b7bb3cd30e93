/// <summary>
/// Which content API an address points to: the app's own one or the one set in the settings.
/// </summary>
public enum ApiType
{
    Internal,
    External,
}
