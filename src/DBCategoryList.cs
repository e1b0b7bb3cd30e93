using System;

/// <summary>
/// The categories endpoint's response.
/// </summary>
[Serializable]
public class DBCategoryList
{
    public DBCategory[] data = new DBCategory[0];
}
