/*
 * Adds nothing to View and gives the base view a concrete type without a prefab path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DefaultView : View
{
    public DefaultView() : base()
    {
    }
}
