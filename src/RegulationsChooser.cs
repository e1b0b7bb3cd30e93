/*
 * Binds the generic entity chooser modal to Regulation entities and adds nothing else.
 */
using AppSQL;
class RegulationsChooser : EntityChooserModal<Regulation>
{
    public RegulationsChooser() : base()
    {
    }
}
