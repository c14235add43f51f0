/*
 * Plays wheel impact sounds. A hit on Obstacles or PontoonBridge faster than 2 plays car_tire,
 * overlapping allowed. A hit on Floor faster than 10 plays truck_down.
 */
using UnityEngine;

public class TruckWheelsEvent : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.tag == "Obstacles" || other.transform.tag == "PontoonBridge")
        {
            if (other.relativeVelocity.magnitude > 2)
            {
                App.MgrAudio.MultPlay("car_tire");
            }
        }

        if (other.transform.tag == "Floor")
        {                    
            if (other.relativeVelocity.magnitude > 10)
            {
                App.MgrAudio.Play("truck_down");
            }
        }
    }
}
