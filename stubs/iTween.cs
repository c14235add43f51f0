// Stand-in for the iTween plug-in: RotateAdd and MoveBy really turn and move the object over the
// time with the given ease, ending exactly on the full amount.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeInCubic }

    bool m_Rotate;
    Vector3 m_Amount;
    float m_Time, m_Elapsed, m_Applied;
    EaseType m_Ease;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// This stub always eases RotateAdd linearly, whereas the real iTween shorthand uses its
    /// default ease, easeOutExpo.
    /// </summary>
    public static void RotateAdd(GameObject target, Vector3 amount, float time) => Launch(target, true, amount, time, EaseType.linear);

    public static void MoveBy(GameObject target, Hashtable args)
    {
        float Get(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
        // A missing easeType falls back to linear in this stub, while iTween falls back to
        // easeOutExpo.
        var ease = args["easeType"] is EaseType e ? e : args["easeType"] is string s ? (EaseType)Enum.Parse(typeof(EaseType), s) : EaseType.linear;
        Launch(target, false, new Vector3(Get("x"), Get("y"), Get("z")), args.ContainsKey("time") ? Get("time") : 1, ease);
    }

    static void Launch(GameObject target, bool rotate, Vector3 amount, float time, EaseType ease)
    {
        var tween = target.AddComponent<iTween>();
        tween.m_Rotate = rotate;
        tween.m_Amount = amount;
        tween.m_Time = time;
        tween.m_Ease = ease;
    }

    void Update()
    {
        m_Elapsed += Time.deltaTime;
        float t = m_Time > 0 ? Math.Min(1, m_Elapsed / m_Time) : 1;
        float eased = t >= 1 ? 1 : m_Ease == EaseType.easeOutQuad ? -t * (t - 2) : m_Ease == EaseType.easeInCubic ? t * t * t : t;
        Vector3 step = m_Amount * (eased - m_Applied);
        m_Applied = eased;
        if (m_Rotate) transform.localRotation = transform.localRotation * Quaternion.Euler(step);
        else transform.Translate(step);
        if (t >= 1) Destroy(this);
    }
}
