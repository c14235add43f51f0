/*
 * Relays the object's 2D trigger and collision messages to listeners as C# events, each passing
 * the object the relay sits on together with the other collider or collision.
 */
using System;
using UnityEngine;

/// <summary>
/// Relays an object's 2D trigger and collision messages as events, so other scripts can listen.
/// </summary>
public class Collider2DEvent : MonoBehaviour
{
    public event Action<GameObject, Collider2D> Event_TriggerEnter2D;
    public event Action<GameObject, Collider2D> Event_TriggerStay2D;
    public event Action<GameObject, Collider2D> Event_TriggerExit2D;
    /// <summary>
    /// Unlike the trigger events, this one hands over the Collision2D.
    /// </summary>
    public event Action<GameObject, Collision2D> Event_ColliderEnter2D;

    /// <summary>
    /// Reuses an object's relay if it has one, so every caller subscribes to the same component.
    /// </summary>
    public static Collider2DEvent Get(GameObject go)
    {
        Collider2DEvent relay = go.GetComponent<Collider2DEvent>();
        if (relay == null)
        {
            relay = go.AddComponent<Collider2DEvent>();
        }
        return relay;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Each handler checks for listeners first, so a message that arrives with none subscribed
        // is dropped.
        if (Event_TriggerEnter2D != null)
        {
            Event_TriggerEnter2D(gameObject, other);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (Event_TriggerStay2D != null)
        {
            Event_TriggerStay2D(gameObject, other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (Event_TriggerExit2D != null)
        {
            Event_TriggerExit2D(gameObject, other);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (Event_ColliderEnter2D != null)
        {
            Event_ColliderEnter2D(gameObject, other);
        }
    }
}
