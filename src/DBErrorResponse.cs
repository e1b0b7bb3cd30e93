using System;

/// <summary>
/// A failed API call's response: error.code and error.message.
/// </summary>
[Serializable]
public class DBErrorResponse
{
    public DBStatus error = new DBStatus();
}
