using System;

/// <summary>
/// The check endpoint's response; a working API answers status.code 0 and status.message "OK".
/// </summary>
[Serializable]
public class DBCheckResponse
{
    public DBStatus status = new DBStatus();
}
