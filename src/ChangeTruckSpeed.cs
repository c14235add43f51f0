/*
 * Caps the Truck's speed by its state while the collider named 轮胎_R is in this trigger: 20 while
 * the truck is in Intra, and on exit 8 in Back or 11 in any other state.
 */
using UnityEngine;

public class ChangeTruckSpeed : MonoBehaviour {

    Truck m_Truck;

    void Start () 
    {

        // Start needs an object tagged Truck that has a Truck component; without the tag the
        // lookup returns null and GetComponent throws.
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
	}
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "轮胎_R"&&m_Truck._TruckState==Truck.TruckState.Intra)
        {
            m_Truck._MaxSpeed = 20;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "轮胎_R")
        {
            if (m_Truck._TruckState == Truck.TruckState.Back)
            {
                m_Truck._MaxSpeed = 8;
            }
            else
            {

                m_Truck._MaxSpeed = 11;
            }
        }
    }

}
