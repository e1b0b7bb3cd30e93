using System.Collections.Generic;

/// <summary>
/// A chooser of database entries. Only the getters are declared, since the implementer's fluent
/// setters return its own generic type.
/// </summary>
public interface IEntityChooser<T> where T : AppSQL.IEntity
{
    List<T> GetChosen();
    List<T> GetAll();
    string GetTitle();
}
