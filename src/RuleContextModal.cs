/// <summary>
/// Context menu for AppSQL.Regulation entries; all behaviour comes from ContextModal.
/// </summary>
public class RuleContextModal : ContextModal<AppSQL.Regulation>
{
}
