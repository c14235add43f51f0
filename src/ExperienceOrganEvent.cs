/*
 * Pauses the truck when a tire enters one of two trigger zones, then after 1.2 seconds reads the
 * touch screen to choose whether it drives forward, backs up or goes idle. Both zones use the
 * truck found by tag in Start and the same delayed check.
 */
using UnityEngine;
using System.Collections;

public class ExperienceOrganEvent : MonoBehaviour
{
    public GameObject _LeftTrigger;
    public GameObject _RightTrigger;
    private Truck m_Truck;

    // Use this for initialization
    void Start()
    {
        // Start needs an object tagged Truck that carries a Truck component; if the lookup fails,
        // this line throws and neither trigger handler is registered.
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();

        Collider2DEvent.Get(_LeftTrigger).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            // The left zone reacts only to the object named 轮胎_R, and only while the truck is in
            // the Intra state.
            if (other.name == "轮胎_R" && m_Truck._TruckState == Truck.TruckState.Intra)
            {
                m_Truck._PlayerState = Truck.PlayerState.Nervous;
                StartCoroutine(IE_NervousDelaty());
            }
        };

        Collider2DEvent.Get(_RightTrigger).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            // The right zone mirrors the left one for the object named 轮胎_L while the truck is in
            // the Back state.
            if (other.name == "轮胎_L" && m_Truck._TruckState == Truck.TruckState.Back)
            {
                m_Truck._PlayerState = Truck.PlayerState.Nervous;
                StartCoroutine(IE_NervousDelaty());
            }
        };
    }

    IEnumerator IE_NervousDelaty()
    {
        yield return new WaitForSeconds(1.2f);
        RecognitionFingerDown();
    }

    private void RecognitionFingerDown()
    {
        // Only exactly one touch steers; zero or several touches fall through to idling.
        if (FingerGestures.Touches.Count == 1)
        {
            // Screen.width / 2 is integer division, so with a width of 1080 a touch at x 541
            // drives forward and a touch at x 540 reverses. The two tests are complementary, so
            // exactly one of them runs.
            if (FingerGestures.Touches[0].Position.x > Screen.width / 2)
            {
                m_Truck._MaxSpeed = 11;
                m_Truck._TruckState = Truck.TruckState.Forward;
                m_Truck._PlayerState = Truck.PlayerState.Driving;
            }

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
