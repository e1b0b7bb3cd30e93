/// <summary>
/// Context menu for AppSQL.Profile entries; all behaviour comes from ContextModal.
/// </summary>
public class ProfileContextModal : ContextModal<AppSQL.Profile>
{
}
