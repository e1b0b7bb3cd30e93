/*
 * Binds the generic entity chooser modal to Tool entities and adds nothing else.
 */
using AppSQL;
class ToolsChooser : EntityChooserModal<Tool>
{
    public ToolsChooser() : base()
    {
    }
}
