/*
 * Runs the end of a level in two stages. When the object named 轮胎_R enters this object's trigger,
 * the truck is taken over by the system and driven forward. When the same object reaches the _Stop
 * trigger, the truck is braked and a coroutine shows the success object, switches the audio, logs
 * the level name and loads the title scene. Start needs objects tagged MainCamera (with a
 * UICamera) and Truck.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour
{
    public GameObject _Stop;
    public GameObject _Successful;
    public string _LevelName;
    [HideInInspector]
    public bool m_Successful;
    private Truck m_Truck;
    private Vector3 m_CameraPos;
    private GameObject m_Camera;
    private UICamera m_UICamera;

    // Use this for initialization
    void Start()
    {
        m_Camera = GameObject.FindGameObjectWithTag("MainCamera");
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        m_UICamera = m_Camera.GetComponent<UICamera>();

        Collider2DEvent.Get(_Stop).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                // _IsChangeForce picks the upward push on the truck's joint: 4000 when it is set,
                // otherwise 8000.
                if (m_Truck._IsChangeForce)
                {
                    m_Truck._Joint.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 4000);
                }
                else
                {
                    m_Truck._Joint.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 8000);
                }
                m_Truck._TruckState = Truck.TruckState.Brakehand;
                m_Truck._PlayerState = Truck.PlayerState.Idle;
                m_Truck._PlayerAnimator.enabled = false;
                m_Truck._TruckAudio = Truck.TruckAudio.Engine_Brakehand;
                // Setting _TruckAudio alone does not switch the sound. TruckAudioSwith must be
                // called with the new value.
                m_Truck.TruckAudioSwith(m_Truck._TruckAudio);
                StartCoroutine(IE_ArriveFinish());

                // Deactivating _Stop keeps the handler from firing again, so the finish coroutine
                // starts only once.
                _Stop.SetActive(false);
            }
        };
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "轮胎_R")
        {
            m_Truck._ControllerState = Truck.ControllerState.SystemController;
            m_Truck._MaxSpeed = 11;
            m_Truck._TruckState = Truck.TruckState.Forward;
            m_Truck._PlayerState = Truck.PlayerState.Driving;
            // Disabling the UICamera on the main camera turns off that component's input handling
            // while the system drives the truck.
            m_UICamera.enabled = false;
        }
    }

    IEnumerator IE_ArriveFinish()
    {
        yield return new WaitForSeconds(2.0f);

        m_Truck._TruckAudio = Truck.TruckAudio.Engine_Close;
        m_Truck.TruckAudioSwith(m_Truck._TruckAudio);

        // The camera's x and y are kept and z is set to 0.
        m_CameraPos = new Vector3(m_Camera.transform.position.x, m_Camera.transform.position.y, 0);
        GameObject go = Instantiate(_Successful);
        // The parent is set before the world position, so the object ends up at the camera's spot
        // whatever the parent's transform. localRotation then aligns it with the parent.
        go.transform.parent = transform;
        go.transform.position = m_CameraPos;
        go.transform.localRotation = Quaternion.identity;
        App.MgrAudio.Stop("game_guilty_pleasure_loop");
        App.MgrAudio.Play("end_cheers", false, 1.0f, 1.0f);

        // Together with the first wait, the title scene loads about 8 seconds after the stop is
        // reached.
        yield return new WaitForSeconds(6f);

        FireBaseAnalytic.LogEvent(_LevelName);

        App.MgrLevel.Load("title", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
    }
}
