/*
 * Event type whose listeners receive a single bool argument.
 */
using UnityEngine.Events;

public class AdEvent : UnityEvent<bool>
{
}
