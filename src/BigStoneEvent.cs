/*
 * Makes a big stone startle the truck's driver. When the truck body enters this trigger, the
 * driver turns nervous and the trigger shuts off. 1.2 seconds later the drive state is rebuilt
 * from the current touches and the stone is destroyed. A separate collider on _Stone only plays a
 * hit sound.
 */
using UnityEngine;
using System.Collections;
public class BigStoneEvent : MonoBehaviour {

    // 卡车
    private Truck m_Truck;
    // 碰撞检测
    public GameObject _Stone;
    // ColliderBoxCollider
    private Collider2D m_Collider2d;
    // Use this for initialization
    void Start () {
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        m_Collider2d = GetComponent<Collider2D>();
        Collider2DEvent.Get(_Stone).Event_ColliderEnter2D += (GameObject go,Collision2D other) =>
        {
            if ( other.transform.tag == "Track_Body")
            {
                App.MgrAudio.Play("rock_hit", false, 1f, 1f);
            }
        };
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Track_Body")
        {
            m_Truck._PlayerState = Truck.PlayerState.Nervous;
            StartCoroutine(IE_NervousDelaty());
            // Turning the trigger off keeps later contacts from starting the nervous delay again.
            m_Collider2d.enabled = false;
        }
    }

    IEnumerator IE_NervousDelaty()
    {
        yield return new WaitForSeconds(1.2f);
        RecognitionFingerDown();
        Destroy(gameObject);
    }
    void RecognitionFingerDown()
    {
        if (FingerGestures.Touches.Count == 1)
        {
            // Screen.width / 2 is integer division. On a 1080-pixel screen, a touch with x above
            // 540 drives forward at max speed 11, and any other touch drives backward at 8. No
            // touch or several touches leave the truck idle.
            if (FingerGestures.Touches[0].Position.x > Screen.width / 2)
            {
                m_Truck._MaxSpeed = 11f;
                m_Truck._TruckState = Truck.TruckState.Forward;
                m_Truck._PlayerState = Truck.PlayerState.Driving;
            }
            if (FingerGestures.Touches[0].Position.x <= Screen.width / 2)
            {
                m_Truck._MaxSpeed = 8f;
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
