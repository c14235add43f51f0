/*
 * Controls a level-select button. Start shows the lock on a Pay level unless App.MgrData._Unlock
 * is set, starts the stage music and enables every level collider. A press disables all those
 * colliders, plays a squash tween and loads the scene named after this object. If the game is
 * still locked and a lock object exists, the press also shakes the lock.
 */
using UnityEngine;
using System.Collections;

public class SelectLevelsEvent : MonoBehaviour
{
    public Collider2D[] _LevelCollider2d;
    public enum PayState
    { 
        Free, Pay
    }
    public PayState _PayState = PayState.Pay;
    public GameObject _Lock;
   
    void Start()
    {
        // On a Free level the lock keeps whatever active state it has in the scene.
        if (_PayState == PayState.Pay)
        {
            if (App.MgrData._Unlock == true)
            {
                _Lock.SetActive(false);
            }
            else
            {
                _Lock.SetActive(true);
            }
        }

        App.MgrAudio.Play("stage_guilty_pleasure_loop",true);
        // Start re-enables the colliders that an earlier press turned off.
        for (int i = 0; i < _LevelCollider2d.Length; i++)
        {
            _LevelCollider2d[i].enabled = true;
        }
    }

    void OnPress(bool down)
    {
    	if(down)
    	{
            StartCoroutine(IE_OnClickButton());
    		App.MgrAudio.Play("stage_select");
            // Turning off every level collider keeps a second press from starting another load
            // while this one runs.
            for (int i = 0; i < _LevelCollider2d.Length; i++)
            {
                _LevelCollider2d[i].enabled = false;
            }

            if (App.MgrData._Unlock == false && _Lock != null)
            {
                StartCoroutine(IE_LockAnimation());
            }
        }
    }


    IEnumerator IE_LockAnimation()
    {
        // The rotations add +20, −40, +40 and −20 degrees, which sum to zero, so the lock ends
        // where it began after 0.3 seconds.
        iTween.RotateAdd(_Lock, new Vector3(0, 0, 20), 0.05f);
        yield return new WaitForSeconds(0.05f);
        iTween.RotateAdd(_Lock, new Vector3(0, 0, -40), 0.1f);
        yield return new WaitForSeconds(0.1f);
        iTween.RotateAdd(_Lock, new Vector3(0, 0, 40), 0.1f);
        yield return new WaitForSeconds(0.1f);
        iTween.RotateAdd(_Lock, new Vector3(0, 0, -20), 0.05f);
    }
    IEnumerator IE_OnClickButton()
    {
        // The button scales to 0.9 over 0.15 s and back to 1 over 0.15 s. With the further 0.3 s
        // wait, the load starts 0.45 s after the press.
        TweenScale.Begin(gameObject, 0.15f, new Vector3(0.9f, 0.9f, 0.9f));
        yield return new WaitForSeconds(0.15f);
        TweenScale.Begin(gameObject, 0.15f, new Vector3(1, 1, 1));
        yield return new WaitForSeconds(0.3f);
        // The transform's name is used as the scene name, so the GameObject must be named after
        // its level.
        App.MgrLevel.Load(transform.name, 0, LoadType.LoadingCacheStreamFadeAsync);
    }
}
