/*
 * Base for controllers: AddView creates views through the engine's content holder, and Restore
 * copies field values from another controller by reflection.
 */
using System.Reflection;

public class Controller : AppUtils
{
    public T AddView<T>() where T : View, new()
    {
        return GetEngine().GetContentHolder().AddView<T>();
    }

    public void Restore(Controller previous)
    {
        var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var field in fields)
        {
            // Looks up each field by name on previous's runtime type, so previous needs a field
            // with every such name. Reference-type values end up shared between both controllers,
            // not copied.
            var previousField = previous.GetType().GetField(field.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var value = previousField.GetValue(previous);
            field.SetValue(this, value);
        }
    }
}
