/*
 * Manages a drop of the truck. This trigger reads which part hits first: Track_Body sets Forward
 * and Trailer sets Back. Either one takes control (Defult), marks the player Nervous and triples
 * gravity on the body and trailer. The _DropFloor trigger records 轮胎_L and 轮胎_R landing while
 * control is Defult. Once a drop has started and both wheels are down, Update clears the flags,
 * gives control back, restores gravity 1 and reads the touches to choose a direction.
 */
using UnityEngine;

public class TruckDropEvent : MonoBehaviour
{
    public GameObject _DropFloor;
    Truck m_Truck;
    bool m_Drop;
    bool m_IsLeftDrop = false;
    bool m_IsRightDrop = false;
    /// <summary>
    /// Stays 0 until the first qualifying hit; later hits are ignored until Update resets it after
    /// landing.
    /// </summary>
    int m_Index = 0;

    void Start()
    {   
		m_Truck= GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();

		Collider2DEvent.Get(this.gameObject).Event_TriggerEnter2D += delegate(GameObject go,Collider2D other) 
		{
		    if (other.tag == "Track_Body"&&m_Index==0)
		    {
		        m_Truck._ControllerState = Truck.ControllerState.Defult;
		        m_Truck._MaxSpeed = 11;
			    m_Truck._TruckState=Truck.TruckState.Forward;
		        // The sign follows the direction: +3 for the Forward case here and −3 for the Back
		        // case below.
		        m_Truck._CurrentSpeed = 3;
		        m_Truck._PlayerState = Truck.PlayerState.Nervous;
                // Gravity scale 3 pulls the trailer and body down three times as hard as the scale
                // 1 that Update restores.
                m_Truck._Trailer.GetComponent<Rigidbody2D>().gravityScale = 3;
                m_Truck._TruckBody.GetComponent<Rigidbody2D>().gravityScale = 3;
			    m_Drop=true;
                m_Index++;
		    }

		    //卡车落后彻底碾压地貌下落，卡车需要后退，玩家此时手势判断为后退
		    if (other.tag == "Trailer" && m_Index == 0)
		    { 
		        m_Truck._ControllerState = Truck.ControllerState.Defult;
		        m_Truck._MaxSpeed = 11;
			    m_Truck._TruckState=Truck.TruckState.Back;
		        m_Truck._CurrentSpeed = -3;
		        m_Truck._PlayerState = Truck.PlayerState.Nervous;
                m_Truck._Trailer.GetComponent<Rigidbody2D>().gravityScale = 3;
                m_Truck._TruckBody.GetComponent<Rigidbody2D>().gravityScale = 3;
			    m_Drop=true;
                m_Index++;
		    }
		};

        Collider2DEvent.Get(_DropFloor).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            // Wheel landings count only while control is Defult, which the first trigger sets when
            // a drop starts.
            if (m_Truck._ControllerState == Truck.ControllerState.Defult)
            {
                if (other.name == "轮胎_L")
                {
                    m_IsLeftDrop = true;
                    // In Intra, ChangeTruckSpeed raises the speed cap to 20 while its trigger
                    // holds 轮胎_R.
                    m_Truck._TruckState = Truck.TruckState.Intra;
                }
                if (other.name == "轮胎_R")
                {
                    m_IsRightDrop = true;
                    m_Truck._TruckState = Truck.TruckState.Intra;
                }
            }
        };
    }

    void Update()
    {
        // All three flags must be set; a single landed wheel waits, and its flag stays true until
        // the other wheel lands.
        if (m_Drop && m_IsLeftDrop && m_IsRightDrop)
        {
            m_Drop = false;
            m_IsLeftDrop = false;
            m_IsRightDrop = false;
            m_Index = 0;
			m_Truck._ControllerState=Truck.ControllerState.PlayerController;
            m_Truck._Trailer.GetComponent<Rigidbody2D>().gravityScale = 1;
            m_Truck._TruckBody.GetComponent<Rigidbody2D>().gravityScale = 1;
            // Touches are read only at this one moment, right after control returns to the player.
            RecognitionFingerDown();
        }
    }

    /// <summary>
    /// One touch on the right half of the screen gives Forward with cap 11. One touch at or left of
    /// the middle gives Back with cap 8. No touch, or more than one, gives Intra and Idle and
    /// leaves the cap unchanged. Screen.width / 2 is integer division, so 1281 gives 640.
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
