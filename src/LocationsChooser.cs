/*
 * Binds the generic entity chooser modal to Location entities and adds nothing else.
 */
using AppSQL;
class LocationsChooser : EntityChooserModal<Location>
{
    public LocationsChooser() : base()
    {
    }
}
