using System;

/// <summary>
/// One page of content items; hasNext tells whether another page follows.
/// </summary>
[Serializable]
public class DBList
{
    public DBItem[] data = new DBItem[0];
    public bool hasNext;
}
