/*
 * Binds the generic entity chooser modal to Position entities and adds nothing else.
 */
using AppSQL;
class PositionsChooser : EntityChooserModal<Position>
{
    public PositionsChooser() : base()
    {
    }
}
