// Stand-in for the NGUI plug-in: event listener, UI camera (its host side presses, clicks, releases
// and drags objects), tweens that really interpolate, widgets that keep what is set, popup list,
// event delegates and localization.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

public class UICamera : MonoBehaviour
{
    // ---- host side: a touch reaches an object only while a UICamera is enabled and the object's
    // collider is enabled ----

    static bool Touchable(GameObject go) =>
        FindObjectsOfType<UICamera>().Any(c => c.enabled) && go && go.activeInHierarchy &&
        go.GetComponents<Collider2D>().Any(c => c.enabled);

    /// <summary>Press, click and release; false when the touch does not reach the object.</summary>
    public static bool Tap(GameObject go)
    {
        if (!Touchable(go)) return false;
        go.SendMessage("OnPress", true);
        go.SendMessage("OnClick");
        go.SendMessage("OnPress", false);
        return true;
    }

    public static bool Press(GameObject go)
    {
        if (!Touchable(go)) return false;
        go.SendMessage("OnPress", true);
        return true;
    }

    public static void Drag(GameObject go, Vector2 delta) => go.SendMessage("OnDrag", delta);
    public static void Release(GameObject go) => go.SendMessage("OnPress", false);
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    [NonSerialized] float m_Factor;

    void Update()
    {
        // The factor advances by Time.deltaTime whatever ignoreTimeScale says, unlike NGUI, which
        // uses unscaled time when that flag is set; it grows linearly, so a duration of 0.5 at
        // 1/60 s frames finishes after about 30 frames.
        m_Factor = duration > 0 ? m_Factor + Time.deltaTime / duration : 1;
        Sample(m_Factor >= 1 ? 1 : m_Factor);
        if (m_Factor >= 1) enabled = false;
    }

    protected abstract void Sample(float factor);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.m_Factor = 0;
        tween.enabled = true;
        return tween;
    }

    protected T Finish<T>() where T : UITweener
    {
        if (duration <= 0) { Sample(1); enabled = false; }
        return (T)this;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void Sample(float f) => value = f >= 1 ? to : Vector3.Lerp(from, to, f);

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin(go, duration, pos, false);
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        var t = Begin<TweenPosition>(go, duration);
        t.worldSpace = worldSpace;
        t.from = t.value;
        t.to = pos;
        return t.Finish<TweenPosition>();
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Sample(float f) => transform.localScale = f >= 1 ? to : Vector3.Lerp(from, to, f);

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var t = Begin<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        return t.Finish<TweenScale>();
    }
}

/// <summary>Fades the object's sprite renderer from one alpha to another once enabled.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1, to = 0;

    protected override void Sample(float f)
    {
        var r = GetComponent<SpriteRenderer>();
        if (r == null) return;
        var c = r.color;
        c.a = f >= 1 ? to : from + (to - from) * f;
        r.color = c;
    }
}

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UISprite : UIWidget { }

public class UIPanel : MonoBehaviour
{
    /// <summary>The clip rectangle last set: centre x, y and size.</summary>
    public Rect clipRect;
    public void SetRect(float x, float y, float width, float height) => clipRect = new Rect(x, y, width, height);
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    /// <summary>
    /// The side is only stored and nothing moves the object, unlike NGUI's UIAnchor, which places
    /// the object against that side of the screen or its container.
    /// </summary>
    public Side side = Side.Center;
}

public class UIScrollView : MonoBehaviour { }

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent at its local origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback m_Callback;
    EventDelegate(Callback callback) { m_Callback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback) => list.Add(new EventDelegate(callback));
    internal static void Execute(List<EventDelegate> list) { foreach (var d in list.ToArray()) d.m_Callback(); }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string m_Selected;

    /// <summary>Setting a new value, as a choice in the list does, raises onChange.</summary>
    public string value
    {
        get => m_Selected;
        set
        {
            if (m_Selected == value) return;
            m_Selected = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public static class Localization
{
    /// <summary>The language columns of the header row of the "Localization" text resource.</summary>
    public static string[] knownLanguages
    {
        get
        {
            var asset = Resources.Load<TextAsset>("Localization");
            if (asset == null) return null;
            return asset.text.Split('\n')[0].Trim().Split(',').Skip(1).Select(s => s.Trim()).ToArray();
        }
    }

    public static string language
    {
        get
        {
            var known = knownLanguages;
            return PlayerPrefs.GetString("Language", known != null && known.Length > 0 ? known[0] : "");
        }
        set
        {
            if (knownLanguages?.Contains(value) == true) PlayerPrefs.SetString("Language", value);
        }
    }
}
