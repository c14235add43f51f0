/*
 * After a delay, moves go1 into target while go2 hops up by y and back down, then runs the
 * optional callback.
 */
using UnityEngine;
using System.Collections;
using System;


public class CollectionProp : MonoBehaviour
{
	public static IEnumerator IE_Collection(Transform target, GameObject go1, GameObject go2, float y, float time, float duration, Action action)
	{
		yield return new WaitForSeconds(duration);
		go1.transform.SetParent(target);
		TweenPosition.Begin(go1, time, Vector3.zero);
		// Each half of the hop takes time * 0.5, so the hop ends together with go1's tween.
		iTween.MoveBy(go2, iTween.Hash("y", y, "time", time * 0.5f, "easeType", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(time * 0.5f);
		iTween.MoveBy(go2, iTween.Hash("y", -y, "time", time * 0.5f, "easeType", iTween.EaseType.easeInCubic));
		yield return new WaitForSeconds(time * 0.5f);
		if (action != null)
		{
			action();
		}
	}
}
