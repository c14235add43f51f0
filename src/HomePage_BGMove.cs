/*
 * Leapfrogs two background pieces: each time 轮胎_R enters one piece's trigger, the shared counter
 * grows and the other piece jumps to x = _Width × counter, so the two pieces keep swapping ahead
 * of the truck.
 */
using UnityEngine;

public class HomePage_BGMove : MonoBehaviour {
    public GameObject _BG01;
    public GameObject _BG02;
    public float _Width;
    private int m_Index = 0;

    void Start ()
    {
        Collider2DEvent.Get(_BG01).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other) 
        {
            if (other.name == "轮胎_R")
            {
                m_Index++;
                // Example: the first hit on _BG01 makes m_Index 1 and puts _BG02 at _Width; the
                // next hit, on _BG02, makes it 2 and moves _BG01 to 2 × _Width. The two-argument
                // Vector3 resets local z to 0.
                _BG02.transform.localPosition = new Vector3(_Width * m_Index, _BG02.transform.localPosition.y);
            }
        };

        Collider2DEvent.Get(_BG02).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                m_Index++;
                _BG01.transform.localPosition = new Vector3(_Width * m_Index, _BG01.transform.localPosition.y);
            }
        };
    }
}
