/// <summary>
/// Context menu for AppSQL.Position entries; all behaviour comes from ContextModal.
/// </summary>
public class PositionContextModal : ContextModal<AppSQL.Position>
{
}
