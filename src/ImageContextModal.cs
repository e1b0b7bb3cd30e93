/// <summary>
/// Context menu for AppSQL.Image entries; all behaviour comes from ContextModal.
/// </summary>
public class ImageContextModal : ContextModal<AppSQL.Image>
{
}
