/// <summary>
/// Context menu for AppSQL.Rule entries; all behaviour comes from ContextModal.
/// </summary>
public class TempRuleContextModal : ContextModal<AppSQL.Rule>
{
}
