// Stand-in for the FingerGestures plug-in: its host side puts fingers down and lifts them, keeps
// Touches, and sends OnFingerDown, OnFingerUp and OnTap to the active objects while finger
// gestures are enabled.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FingerEvent
{
    public Vector2 Position { get; internal set; }
}

public class FingerDownEvent : FingerEvent { }
public class FingerUpEvent : FingerEvent { }

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public Vector2 Position { get; internal set; }
    }

    public class FingerList
    {
        internal readonly List<Finger> m_Fingers = new List<Finger>();
        public int Count => m_Fingers.Count;
        public Finger this[int index] => m_Fingers[index];
    }

    static FingerGestures s_Instance;
    public static FingerList Touches { get; } = new FingerList();

    public static FingerGestures Instance
    {
        get
        {
            if (!s_Instance)
            {
                var go = new GameObject("FingerGestures");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<FingerGestures>();
            }
            return s_Instance;
        }
    }

    internal static void Reset()
    {
        s_Instance = null;
        Touches.m_Fingers.Clear();
    }

    // ---- host side ----

    /// <summary>Puts a finger down at a screen position; null while gestures are off.</summary>
    public static Finger Down(Vector2 position)
    {
        if (!Instance.enabled) return null;
        var finger = new Finger { Position = position };
        Touches.m_Fingers.Add(finger);
        Send("OnFingerDown", new FingerDownEvent { Position = position });
        return finger;
    }

    public static void Up(Finger finger)
    {
        if (finger == null || !Touches.m_Fingers.Remove(finger) || !Instance.enabled) return;
        Send("OnFingerUp", new FingerUpEvent { Position = finger.Position });
    }

    /// <summary>A finger down and up at once, then the tap.</summary>
    public static void Tap(Vector2 position)
    {
        var finger = Down(position);
        if (finger == null) return;
        Up(finger);
        Send("OnTap", new FingerEvent { Position = position });
    }

    static void Send(string message, FingerEvent e)
    {
        foreach (var go in FindObjectsOfType<GameObject>().ToArray()) go.SendMessage(message, e);
    }
}
