/*
 * Moves a lift bridge, together with the truck on it, up or down when a wheel object with a given
 * name enters one of its trigger objects. Start finds the Truck and the UICamera by tag and
 * subscribes the trigger callbacks. For Up_Bridge, the two road triggers also snap the bridge
 * instantly between its ends. UpEvent and DownEvent take control away from the player and tween
 * the bridge by _Bridge_OffestY and the truck body and trailer by _Truck_OffestY over _LiftTime.
 * They then update _State and re-arm the side triggers. IE_ChangeControllerState freezes and later
 * releases the truck's bodies, then hands control back according to the touch held at that moment.
 */
using UnityEngine;
using System.Collections;

public class LiftBridgeEvent : MonoBehaviour {
    /// <summary>
    /// 升降机的状态
    /// </summary>
    public enum LiftState
    {
        Down,
        Up,
    }
    /// <summary>
    /// 升降机的状态
    /// </summary>
    [Tooltip("升降机的状态")]
    public LiftState _State = LiftState.Up;
    public GameObject _LiftBridge;
    public GameObject _UpRoad_Trigger;
    public GameObject _DownRoad_Trigger;
    public GameObject _Right_Trigger;
    public GameObject _Left_Trigger;
    [Tooltip("升降机升降的时间")]
    public float _LiftTime = 4;
    public enum LiftBridgeType
    {
        UpAndDown_Bridge,
        Up_Bridge,
    }
    [Tooltip("升降桥的类型")]
    public LiftBridgeType _Type;
    /// <summary>
    /// Vertical shift applied to the truck body and trailer local positions, separate from the
    /// bridge's own shift below.
    /// </summary>
    public float _Truck_OffestY = 30;
    public float _Bridge_OffestY = 17;
    /// <summary>
    /// Chooses which side trigger lifts: true means the right trigger raises and the left lowers,
    /// false swaps them.
    /// </summary>
    public bool _IsRightUp = true;
    /// <summary>
    /// Scratch copy of the bridge position, taken at the start of each event to build the tween
    /// target.
    /// </summary>
    private Vector3 m_BridgePos = Vector3.zero;
    private Truck m_Truck;
    private UICamera m_UICamera;

    void Start()
    {
         m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
         m_UICamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<UICamera>();
        if (_Type == LiftBridgeType.Up_Bridge)
        {
            Collider2DEvent.Get(_UpRoad_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
            {
                // Road triggers react only to the object named 轮胎_R.
                if (other.name == "轮胎_R")
                {
                    //升降桥升到最上
                    if (_State == LiftState.Down)
                    {
                        // Snaps the bridge up at once with no tween: a local y of 0 becomes 17
                        // with the default _Bridge_OffestY.
                        Vector3 bridgePos = _LiftBridge.transform.localPosition;
                        _LiftBridge.transform.localPosition = new Vector3(bridgePos.x, bridgePos.y + _Bridge_OffestY, bridgePos.z);
                        //升降桥升到最上
                        _State = LiftState.Up;
                    }
                    // Checked after the block above, so it runs whenever the tire reaches this
                    // road, whether the bridge was already up or was just snapped up; both side
                    // triggers end disabled.
                    if (_State == LiftState.Up)
                    {
                        _Right_Trigger.SetActive(false);
                        _Left_Trigger.SetActive(false);
                    }
                }
            };
            Collider2DEvent.Get(_DownRoad_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
            {
                if (other.name == "轮胎_R")
                {
                    //升降桥存在斜坡时降回地面
                    if (_State == LiftState.Up)
                    {
                        // Instant counterpart of the snap above: y 17 becomes 0 with the default
                        // offset.
                        Vector3 bridgePos = _LiftBridge.transform.localPosition;
                        _LiftBridge.transform.localPosition = new Vector3(bridgePos.x, bridgePos.y - _Bridge_OffestY, bridgePos.z);
                        _State = LiftState.Down;
                    }
                    // Likewise always true at this point, so the lifting side chosen by _IsRightUp
                    // is re-armed and the other side disabled.
                    if (_State == LiftState.Down)
                    {
                        if (_IsRightUp)
                        {
                            _Right_Trigger.SetActive(true);
                            _Left_Trigger.SetActive(false);
                        }
                        else
                        {
                            _Right_Trigger.SetActive(false);
                            _Left_Trigger.SetActive(true);
                        }
                    }
                }
            };
        }

        // UpAndDown_Bridge ignores the road triggers and arms only the side matching the starting
        // state (the lifting side, chosen by _IsRightUp, when down), so each trigger moves the
        // bridge away from its current end.
        if (_Type == LiftBridgeType.UpAndDown_Bridge)
        {
            _UpRoad_Trigger.SetActive(false);
            _DownRoad_Trigger.SetActive(false);
            if (_State == LiftState.Down)
            {
                _Left_Trigger.SetActive(!_IsRightUp);
                _Right_Trigger.SetActive(_IsRightUp);
            }
            else if (_State == LiftState.Up)
            {
                _Left_Trigger.SetActive(_IsRightUp);
                _Right_Trigger.SetActive(!_IsRightUp);
            }
        }

        // The right trigger answers only 轮胎_R and the left only 轮胎_L; each calls UpEvent or
        // DownEvent depending on _IsRightUp, so flipping that flag mirrors the whole bridge.
        Collider2DEvent.Get(_Right_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                if (_IsRightUp)
                {
                    UpEvent();
                }
                else
                {
                    DownEvent();
                }
            }
        };
        Collider2DEvent.Get(_Left_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_L")
            {
                if (_IsRightUp)
                {
                    DownEvent();
                }
                else
                {
                    UpEvent();
                }
            }
        };
    }
    /// <summary>
    /// 升桥事件
    /// </summary>
    private void UpEvent()
    {
        App.MgrAudio.Play("bridge_change", false, 1, 1);
        // UI camera input stays off, and the truck stays under system control with the handbrake
        // on, until IE_ChangeControllerState restores them.
        m_UICamera.enabled = false;
        m_Truck._ControllerState = Truck.ControllerState.SystemController;
        m_Truck._TruckState = Truck.TruckState.Brakehand;
        // Only the lifting event pushes the truck's joint body upward; DownEvent applies no force.
        m_Truck._Joint.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 6000);
        m_Truck._PlayerState = Truck.PlayerState.Idle;

        // Targets are built from current local positions: with default offsets a bridge at y 5
        // goes to 22 and a truck body at y 2 goes to 32.
        m_BridgePos = _LiftBridge.transform.localPosition;
        Vector3 BridgePos = new Vector3(m_BridgePos.x, m_BridgePos.y + _Bridge_OffestY, m_BridgePos.z);
        Vector3 TruckBody = new Vector3(m_Truck._TruckBody.transform.localPosition.x, m_Truck._TruckBody.transform.localPosition.y + _Truck_OffestY, m_Truck._TruckBody.transform.localPosition.z);
        Vector3 Trailer = new Vector3(m_Truck._Trailer.transform.localPosition.x, m_Truck._Trailer.transform.localPosition.y + _Truck_OffestY, m_Truck._Trailer.transform.localPosition.z);

        // All three tweens share _LiftTime, so bridge and truck arrive together.
        TweenPosition.Begin(_LiftBridge, _LiftTime, BridgePos);
        TweenPosition.Begin(m_Truck._TruckBody, _LiftTime, TruckBody);
        TweenPosition.Begin(m_Truck._Trailer, _LiftTime, Trailer);

        _State = LiftState.Up;
        // A one-way bridge turns off both triggers once up; a two-way bridge arms the lowering
        // side (the left one when _IsRightUp) so it can come back down.
        if (_Type == LiftBridgeType.Up_Bridge)
        {
            _Left_Trigger.SetActive(false);
            _Right_Trigger.SetActive(false);
        }
        else if (_Type == LiftBridgeType.UpAndDown_Bridge)
        {
            _Left_Trigger.SetActive(_IsRightUp);
            _Right_Trigger.SetActive(!_IsRightUp);
        }
        // Started after the triggers are switched, so the control hand-off runs while the tweens
        // play.
        StartCoroutine(IE_ChangeControllerState());
    }
    /// <summary>
    /// 降桥事件
    /// </summary>
    private void DownEvent()
    {
        App.MgrAudio.Play("bridge_change", false, 1, 1);
        m_UICamera.enabled = false;
        m_Truck._ControllerState = Truck.ControllerState.SystemController;
        m_Truck._TruckState = Truck.TruckState.Brakehand;
        m_Truck._PlayerState = Truck.PlayerState.Idle;

        m_BridgePos = _LiftBridge.transform.localPosition;
        // Mirror of UpEvent's targets, subtracting the offsets: a bridge at y 22 returns to 5.
        Vector3 BridgePos = new Vector3(m_BridgePos.x, m_BridgePos.y - _Bridge_OffestY, m_BridgePos.z);
        Vector3 TruckBody = new Vector3(m_Truck._TruckBody.transform.localPosition.x, m_Truck._TruckBody.transform.localPosition.y - _Truck_OffestY, m_Truck._TruckBody.transform.localPosition.z);
        Vector3 Trailer = new Vector3(m_Truck._Trailer.transform.localPosition.x, m_Truck._Trailer.transform.localPosition.y - _Truck_OffestY, m_Truck._Trailer.transform.localPosition.z);

        TweenPosition.Begin(_LiftBridge, _LiftTime, BridgePos);
        TweenPosition.Begin(m_Truck._TruckBody, _LiftTime, TruckBody);
        TweenPosition.Begin(m_Truck._Trailer, _LiftTime, Trailer);
        _State = LiftState.Down;
        // Both types re-arm the lifting side after lowering, chosen by _IsRightUp as the lower road
        // does for Up_Bridge.
        _Right_Trigger.SetActive(_IsRightUp);
        _Left_Trigger.SetActive(!_IsRightUp);
        StartCoroutine(IE_ChangeControllerState());
    }
    /// <summary>
    /// 更改卡车控制状态
    /// </summary>
    IEnumerator IE_ChangeControllerState()
    {
        // For the first second the handbrake engine sound plays while the bodies are still
        // dynamic.
        m_Truck._TruckAudio = Truck.TruckAudio.Engine_Brakehand;
        m_Truck.TruckAudioSwith(m_Truck._TruckAudio);

        yield return new WaitForSeconds(1);

        m_Truck._TruckAudio = Truck.TruckAudio.Engine_Close;
        m_Truck.TruckAudioSwith(m_Truck._TruckAudio);
        // Static bodies are no longer simulated, so gravity and collisions do not act on the truck
        // while the tweens carry it.
        m_Truck._Trailer.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        m_Truck._TruckBody.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        // With the default _LiftTime of 4 this waits 3 more seconds, ending together with the
        // tweens.
        yield return new WaitForSeconds(_LiftTime - 1);

        m_Truck._Trailer.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        m_Truck._TruckBody.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        m_Truck._ControllerState = Truck.ControllerState.PlayerController;
        m_Truck._TruckAudio = Truck.TruckAudio.Engine_Start;
        m_Truck.TruckAudioSwith(m_Truck._TruckAudio);
        // Control and input come back only here, after which the held touch decides how the truck
        // continues.
        m_UICamera.enabled = true;
        RecognitionFingerDown();
    }
    /// <summary>
    /// 控制添加力
    /// </summary>
    void RecognitionFingerDown()
    {
        // Exactly one touch resumes driving. On a 1080-pixel-wide screen the split is at 540: x
        // above 540 drives forward with _MaxSpeed 11, and x at or below 540 reverses with 8. No
        // touch, or several touches, leave the truck in Intra and Idle.
        if (FingerGestures.Touches.Count == 1)
        {
            if (FingerGestures.Touches[0].Position.x > Screen.width / 2)
            {
                m_Truck._MaxSpeed = 11;
                m_Truck._TruckState = Truck.TruckState.Forward;
                m_Truck._PlayerState = Truck.PlayerState.Driving;
            }
            // Complement of the test above, so exactly one of the two branches runs for a single
            // touch.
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
