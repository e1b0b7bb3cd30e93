using System;

/// <summary>
/// The feedback endpoint's response; status.id is the ID of the stored feedback.
/// </summary>
[Serializable]
public class DBFeedback
{
    public DBStatus status = new DBStatus();
}
