/// <summary>
/// Random numbers for the app. Int(max) returns a value from 0 to max - 1; being a field, it can be
/// replaced (for example by a fixed sequence in tests).
/// </summary>
public static class Randomize
{
    public static System.Func<int, int> Int = max => UnityEngine.Random.Range(0, max);
}
