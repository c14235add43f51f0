using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Delays, repeats and small tweens that any script can start; they run on the App object, so
/// they outlive the scene that asked for them.
/// </summary>
public class MgrTool : MonoBehaviour
{
    public void YieldMethod(float seconds, Action action)
    {
        StartCoroutine(IE_YieldMethod(seconds, action));
    }

    IEnumerator IE_YieldMethod(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// Runs action again and again, a random min to max seconds apart, while go exists.
    /// </summary>
    public void RandomMethod(GameObject go, Action action, float min, float max)
    {
        StartCoroutine(IE_RandomMethod(go, action, min, max));
    }

    IEnumerator IE_RandomMethod(GameObject go, Action action, float min, float max)
    {
        while (go)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(min, max));
            if (go)
            {
                action();
            }
        }
    }

    /// <summary>
    /// After the delay, turns go a little each way and back to where it was.
    /// </summary>
    public void TweenShake(GameObject go, float delay)
    {
        StartCoroutine(IE_TweenShake(go, delay));
    }

    IEnumerator IE_TweenShake(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        iTween.RotateAdd(go, new Vector3(0, 0, 10), 0.05f);
        yield return new WaitForSeconds(0.05f);
        iTween.RotateAdd(go, new Vector3(0, 0, -20), 0.1f);
        yield return new WaitForSeconds(0.1f);
        iTween.RotateAdd(go, new Vector3(0, 0, 10), 0.05f);
    }

    /// <summary>
    /// Grows go to scale times its size and back again within time seconds.
    /// </summary>
    public void TweenPress(GameObject go, float time, float scale)
    {
        Vector3 size = go.transform.localScale;
        TweenScale.Begin(go, time * 0.5f, size * scale);
        YieldMethod(time * 0.5f, delegate
        {
            if (go)
            {
                TweenScale.Begin(go, time * 0.5f, size);
            }
        });
    }

    public void OpenFingerGestures(bool open)
    {
        FingerGestures.Instance.enabled = open;
    }
}
