using System;

/// <summary>
/// The motd endpoint's response.
/// </summary>
[Serializable]
public class DBMotdResponse
{
    public DBStatus status = new DBStatus();
    public DBMotd motd = new DBMotd();
}
