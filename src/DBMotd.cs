using System;

/// <summary>
/// A message of the day.
/// </summary>
[Serializable]
public class DBMotd
{
    public int id;
    public string title = string.Empty;
    public string message = string.Empty;
}
