/// <summary>
/// Context menu for AppSQL.Tool entries; all behaviour comes from ContextModal.
/// </summary>
public class ToolContextModal : ContextModal<AppSQL.Tool>
{
}
