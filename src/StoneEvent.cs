/*
 * Breakable stone made of child pieces. When the object named 轮胎_R enters its trigger, the stone
 * frees the pieces' rotation, fades them after 0.8 seconds, plays a hit sound and marks the truck
 * nervous. 1.5 seconds later it restores the driving state from the held touch and destroys the
 * whole stone. Child TweenAlpha and Collider2D references are cached by index in Start.
 */
using UnityEngine;
using System.Collections;

public class StoneEvent : MonoBehaviour {
    private TweenAlpha[] m_Alpha;
    private Collider2D[] m_Colliders;
    private Transform m_Transform;
    private Collider2D m_Collider2d;
    private Truck m_Truck;

	void Start () {
        m_Transform = transform;
        m_Collider2d = GetComponent<Collider2D>();
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        // The arrays are sized to the child count at Start, and IE_DestoryStone indexes them by
        // the live count, so the set of children must stay unchanged.
        m_Alpha = new TweenAlpha[m_Transform.childCount];
        m_Colliders = new Collider2D[m_Transform.childCount];

        for (int i = 0; i < m_Transform.childCount; i++)
        {
            m_Alpha[i] = m_Transform.GetChild(i).GetComponent<TweenAlpha>();
            m_Colliders[i] = m_Transform.GetChild(i).GetComponent<Collider2D>();
        }

        Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                StartCoroutine(IE_DestoryStone());
                App.MgrAudio.Play("rocks_hit", false, 1, 1);
                m_Truck._PlayerState = Truck.PlayerState.Nervous;
                StartCoroutine(IE_NervousDelaty());
                // Disabled so one stone triggers this sequence only once.
                m_Collider2d.enabled = false;
            }
        };
    }
    /// <summary>
    /// 销毁石头
    /// </summary>
    IEnumerator IE_DestoryStone()
    {
        for (int i = 0; i < m_Transform.childCount; i++)
        {
            // Clearing fixedAngle lets each piece's rigidbody rotate as the stone falls apart.
            m_Transform.GetChild(i).GetComponent<Rigidbody2D>().fixedAngle = false;
        }
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < m_Transform.childCount; i++)
        {
            m_Alpha[i].enabled = true;
        }
    }
    IEnumerator IE_NervousDelaty() {
        yield return new WaitForSeconds(1.5f);
        RecognitionFingerDown();
        Destroy(gameObject);
    }
    /// <summary>
    /// Same touch rule as the lift bridge: one touch right of center drives forward at 11, one
    /// touch at or left of center reverses at 8, and anything else leaves the truck idle.
    /// </summary>
    void RecognitionFingerDown()
    {
        if (FingerGestures.Touches.Count == 1)
        {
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
