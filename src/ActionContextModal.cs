/// <summary>
/// Context menu for AppSQL.Action entries; all behaviour comes from ContextModal.
/// </summary>
public class ActionContextModal : ContextModal<AppSQL.Action>
{
}
