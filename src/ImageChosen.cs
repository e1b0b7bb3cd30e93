/*
 * Defines a UnityEvent type that carries an AppSQL Image to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AppSQL;

public class ImageChosen : UnityEvent<AppSQL.Image>
{
}
