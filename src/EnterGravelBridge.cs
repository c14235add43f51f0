/*
 * Collapses a gravel bridge piece by piece once the right tyre enters this trigger. After a 3
 * second wait, each piece not yet dropped is shaken if needed and then dropped, one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnterGravelBridge : MonoBehaviour
{
    //碎石桥数组
    public GravelBridgeEvent[] _Gravels;
    // 刚体组件
    private Collider2D m_collider = null;

    // Use this for initialization
    void Start ()
    {
        m_collider = transform.GetComponent<Collider2D>();
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) =>
        {
            if (other.name == "轮胎_R")
            {
                StartCoroutine(IE_OpenCountDown());
            }
        };
	} 
    // 开启延迟方法
    IEnumerator IE_OpenCountDown()
    {
        // Turning the trigger off first means only one countdown runs.
        m_collider.enabled = false;
        yield return new WaitForSeconds(3);
        for ( int i = 0; i < _Gravels.Length; i++ )
        {
            if ( !_Gravels[i].isDrop )
            {
                // 震动方法
                if ( !_Gravels[i].isCollapse )
                {
                    _Gravels[i].GravelsCollapse();
                    yield return new WaitForSeconds(0.05f);
                    // 震动结束掉落
                    _Gravels[i].GravelsDown();
                }
                else
                { _Gravels[i].GravelsDown(); }

                // Each piece adds 0.1 s, plus 0.05 s if it was shaken first. Ten pieces that need
                // shaking take 3 + 10 × 0.15 = 4.5 s in all.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
