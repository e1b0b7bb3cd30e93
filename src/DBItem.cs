using System;

/// <summary>
/// One shared content item as the API sends it. actiontype is an ActionType name.
/// </summary>
[Serializable]
public class DBItem
{
    public int id;
    public string name = string.Empty;
    public string description = string.Empty;
    public string image = string.Empty;
    public string thumbnail = string.Empty;
    public int karma;
    public int actioncount;
    public string actiontype = string.Empty;
    public int goodkarma;
    public int badkarma;
}
