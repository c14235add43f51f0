/*
 * While the object named 轮胎_L is inside this trigger and the truck is in its Back state, the truck
 * is switched to Intra with a maximum speed of zero.
 */
using UnityEngine;

public class Water_SlowDown : MonoBehaviour
{

    Truck m_Truck;
    // Use this for initialization
    void Start()
    {
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "轮胎_L" && m_Truck._TruckState == Truck.TruckState.Back)
        {
            m_Truck._TruckState = Truck.TruckState.Intra;
            m_Truck._MaxSpeed = 0.0f;
        }
    }
}
