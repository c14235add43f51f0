/*
 * Plays the rocks_hit sound whenever the truck body or trailer collides with this object.
 */
using UnityEngine;

public class StoneColliderTruckEvent : MonoBehaviour {
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.tag == "Track_Body" || other.transform.tag == "Trailer")
            App.MgrAudio.Play("rocks_hit", false, 1, 1);
    }
}
