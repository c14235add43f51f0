/*
 * Breaks a gravel bridge in two stages using one trigger. When the right tire enters, three pieces
 * are nudged down and apart. When the left tire leaves, the bridge's collider is disabled and its
 * pieces fall under physics. The public isCollapse and isDrop flags record each stage; this class
 * only sets them.
 */
using UnityEngine;
using System.Collections;

public class GravelBridgeEvent : MonoBehaviour
{
    public GameObject _Gravels;
    public GameObject _Trigger;
    public GameObject _LeftGravel;
    public GameObject _CenterGravel;
    public GameObject _RightGravel;
    [HideInInspector]
    public bool isDrop;
    [HideInInspector]
    public bool isCollapse;
    private Vector3 m_Offest = Vector3.zero;
    private float m_CollapseOffestY = 0.1f;

    // Use this for initialization
    void Start()
    {
        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                // GravelsCollapse adds its offsets again on every entry by 轮胎_R.
                GravelsCollapse();
                isCollapse = true;

                App.MgrAudio.MultPlay("rock_crack", 1.0f, 1.0f);
            }
        };

        Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += delegate (GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_L")
            {
                GravelsDown();
                isDrop = true;
            }
        };
    }

    public void GravelsCollapse()
    {
        // Each piece drops 0.1 on y; the left piece also moves 0.06 left and the right piece 0.06
        // right, spreading them apart.
        m_Offest = new Vector3(-0.06f, -m_CollapseOffestY, 0.0f);
        _LeftGravel.transform.localPosition += m_Offest;
        m_Offest = new Vector3(0, -m_CollapseOffestY, 0.0f);
        _CenterGravel.transform.localPosition += m_Offest;
        m_Offest = new Vector3(0.06f, -m_CollapseOffestY, 0.0f);
        _RightGravel.transform.localPosition += m_Offest;
    }

    public void GravelsDown()
    {
        _Gravels.GetComponent<Collider2D>().enabled = false;
        StartCoroutine(IE_GravelDrop());
        // Destroying the trigger ends both handlers. The drop coroutine keeps running because it
        // belongs to this component, not to the trigger.
        Destroy(_Trigger);
    }

    IEnumerator IE_GravelDrop()
    {
        // Every child from index 3 onward needs a Rigidbody2D, and all of them are released in the
        // same frame.
        for (int i = 3; i < _Gravels.transform.childCount; i++)
        {
            _Gravels.transform.GetChild(i).GetComponent<Rigidbody2D>().isKinematic = false;
        }

        // The first three children are released one at a time, 0.06 seconds apart. With 8
        // children, children 3 to 7 fall at once, then child 0, child 1 at 0.06 s and child 2 at
        // 0.12 s.
        for (int i = 0; i < 3; i++)
        {
            _Gravels.transform.GetChild(i).GetComponent<Rigidbody2D>().isKinematic = false;
            yield return new WaitForSeconds(0.06f);
        }
    }
}
