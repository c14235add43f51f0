/*
 * Plays the looping rain sound while the object named 轮胎_R stays inside _RainArea's trigger, and
 * stops it when that object leaves.
 */
using UnityEngine;

public class RainEvent : MonoBehaviour
{

    public GameObject _RainArea;

    // Use this for initialization
    void Start()
    {
        // Stay fires every physics step, so Play is called repeatedly.
        Collider2DEvent.Get(_RainArea).Event_TriggerStay2D += (go, other) =>
        {
            if (other.name == "轮胎_R")
            {
                App.MgrAudio.Play("rain_loop", true, 1.0f, 1.0f);
            }
        };
        Collider2DEvent.Get(_RainArea).Event_TriggerExit2D += (go, other) =>
        {
            if (other.name == "轮胎_R")
            {
                if (App.MgrAudio.IsPlaying("rain_loop"))
                {
                    App.MgrAudio.Stop("rain_loop");
                }
            }
        };
    }
}
