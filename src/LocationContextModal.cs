/// <summary>
/// Context menu for AppSQL.Location entries; all behaviour comes from ContextModal.
/// </summary>
public class LocationContextModal : ContextModal<AppSQL.Location>
{
}
