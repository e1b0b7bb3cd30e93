/*
 * Binds the generic entity chooser modal to Action entities and adds nothing else.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AppSQL;
class ActionsChooser : EntityChooserModal<Action>
{
    public ActionsChooser() : base()
    {
    }
}
