/*
 * Tilts a bridge as the truck crosses. While 轮胎_R is inside _Trigger, each frame lifts _Target
 * between 0 and m_H. The lift depends on how far the truck's first wheel still is from _Right
 * across the _Left–_Right span, and _Bridge is rotated toward _Target. When the truck enters in
 * Back, the player turns Nervous once per pass, and 1.2 s later the touches decide the direction.
 * 轮胎_R leaving stops the tilt and resets the pass counter.
 */
using UnityEngine;
using System.Collections;

public class UnilateralBridgeEvent : MonoBehaviour
{
    public GameObject _Bridge;
    public GameObject _Target;
    public GameObject _Trigger;
    public Transform _Left;
    public Transform _Right;

    float m_Distance;
    float m_CurrentDis;
    float m_H=5.4f;
    float m_CurrentH;
    float m_CurrentAngular;
    bool m_IsRotate = false;

    Truck m_Truck;
    int m_Index = 0;

    void Start()
    {
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        // The span is measured once; it must not be zero, since BridgeRotate divides by it.
        m_Distance = _Right.position.x - _Left.position.x;

        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                m_IsRotate = true;
                App.MgrAudio.Play("track_change");
            }

            // Each of the three wheel names raises m_Index, but only the first one (m_Index 1)
            // triggers Nervous. The counter resets only when 轮胎_R exits.
            if (other.name == "轮胎_R" || other.name == "轮胎_C" || other.name=="轮胎_L")
            {
                if (m_Truck._TruckState == Truck.TruckState.Back)
                {
                    m_Index++;
                    if (m_Index == 1)
                    {
                        m_Truck._PlayerState = Truck.PlayerState.Nervous;
                        StartCoroutine(IE_NervousDelaty());
                    }
                }
            }
        };

        Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                m_IsRotate = false;
                m_Index = 0;
            }
        };

    }

    void Update()
    {
        if (m_IsRotate)
        {
            BridgeRotate();
        }
    }

    void BridgeRotate()
    {
        // Example: a span of 10 with the wheel 4 units left of _Right gives 4 / 10 × 5.4 = 2.16. A
        // wheel past _Right goes negative and is clamped to 0; one beyond _Left is clamped to 5.4.
        m_CurrentDis= _Right.position.x-m_Truck._Wheels[0].transform.position.x;
        m_CurrentH = m_CurrentDis / m_Distance *m_H;
        m_CurrentH=Mathf.Clamp(m_CurrentH,0,m_H);
	    _Target.transform.localPosition=new Vector3(_Target.transform.localPosition.x,m_CurrentH,_Target.transform.localPosition.z);
        // Vector3.Angle is unsigned (0–180), so an offset of (3,3,0) gives 45 and the tilt always
        // has the same rotational sign.
        m_CurrentAngular = Vector3.Angle(_Target.transform.localPosition - _Bridge.transform.localPosition, Vector2.right);
	    // Only z is set; any x or y rotation on the bridge is overwritten with 0.
	    _Bridge.transform.localRotation=Quaternion.Euler(0,0,m_CurrentAngular);
    }


    IEnumerator IE_NervousDelaty()
    {
        yield return new WaitForSeconds(1.2f);
        RecognitionFingerDown();
    }

    /// <summary>
    /// Same touch rule as in TruckDropEvent: a single right-half touch gives Forward with cap 11, a
    /// left-half touch gives Back with cap 8, and any other count gives Intra and Idle.
    /// </summary>
    void RecognitionFingerDown()
    {
        //识别单手
        if (FingerGestures.Touches.Count == 1)
        {
            //右侧
            if (FingerGestures.Touches[0].Position.x > Screen.width / 2)
            {
                m_Truck._MaxSpeed = 11;
                m_Truck._TruckState = Truck.TruckState.Forward;
                m_Truck._PlayerState = Truck.PlayerState.Driving;
            }

            //左侧
            if (FingerGestures.Touches[0].Position.x <= Screen.width / 2)
            {
                m_Truck._MaxSpeed = 8;
                m_Truck._TruckState = Truck.TruckState.Back;
                m_Truck._PlayerState = Truck.PlayerState.Driving;
            }
        }
        else
        {
            m_Truck._TruckState = Truck.TruckState.Intra;
            m_Truck._PlayerState = Truck.PlayerState.Idle;
        }
    }

}
