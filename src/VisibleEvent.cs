/*
 * Relays Unity's OnBecameVisible as an event; Get reuses an object's existing relay or adds one,
 * and the message is dropped when nothing listens.
 */
using System;
using UnityEngine;

/// <summary>
/// Relays OnBecameVisible as an event.
/// </summary>
public class VisibleEvent : MonoBehaviour
{
    public event Action Event_BecameVisible;

    public static VisibleEvent Get(GameObject go)
    {
        VisibleEvent relay = go.GetComponent<VisibleEvent>();
        if (relay == null)
        {
            relay = go.AddComponent<VisibleEvent>();
        }
        return relay;
    }

    void OnBecameVisible()
    {
        if (Event_BecameVisible != null)
        {
            Event_BecameVisible();
        }
    }
}
