using System;

/// <summary>
/// The status or error part of a content API response. code 0 means success; id is the ID of a
/// stored feedback entry.
/// </summary>
[Serializable]
public class DBStatus
{
    public int id;
    public int code;
    public string message = string.Empty;
}
