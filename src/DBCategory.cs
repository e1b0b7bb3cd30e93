using System;

/// <summary>
/// A category of the content API.
/// </summary>
[Serializable]
public class DBCategory
{
    public int id;
    public string name = string.Empty;
}
