using System;

/// <summary>
/// The response endpoint's answer to an earlier feedback: status.code 0 with the reply in
/// status.message.
/// </summary>
[Serializable]
public class DBFeedbackResponse
{
    public DBStatus status = new DBStatus();
}
