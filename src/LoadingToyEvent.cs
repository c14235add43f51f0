/*
 * Runs one truck loading point that stacks toys and lets the player pull them back off. When a toy
 * arrives, MatchingToy picks the matching entry of _ToysPrefabs from the toy's tag, tweens the
 * arriving toy onto this point, and pushes any shown toy down to _Down. After _DownTime,
 * IE_ToyDown shows the new entry, hides the arriving toy and appends its tag to this point's
 * App.MgrData list, which acts as a stack. Pressing the point pops the last tag, hides its entry,
 * and spawns a draggable copy from _Props at the pointer. FixedUpdate moves the copy while
 * dragging, and release either loads it again through its ToyEvent or drops it. m_Truck._Switch
 * gates the Happy and Sad reactions: each reaction clears it, and a 2-second coroutine sets it
 * again.
 */
using System.Collections;
using UnityEngine;

public class LoadingToyEvent : MonoBehaviour
{
    /// <summary>
    /// Indexed 0 to 21 by the tag chains in MatchingToy and GetToyPrefabs, so the array order must
    /// follow those chains. Entries are moved, rotated and toggled in place, never instantiated.
    /// </summary>
    public GameObject[] _ToysPrefabs;

    /// <summary>
    /// LoseToys instantiates the entry whose name equals the popped tag, so prop names must match
    /// the toy tags.
    /// </summary>
    public GameObject[] _Props;

    /// <summary>
    /// Chooses which App.MgrData list this point appends to in SaveToyData and pops from in
    /// GetToyDataAndDelete.
    /// </summary>
    public LoadingPoint _LoadingPoint = LoadingPoint.Center;

    /// <summary>
    /// Duration of both tweens in MatchingToy and of the wait in IE_ToyDown before the shown toys
    /// are swapped.
    /// </summary>
    public float _DownTime = 1;
    public float _Speed = 30;

    /// <summary>
    /// Local position that the previous top toy slides to, and where a lower toy reappears after a
    /// pop.
    /// </summary>
    public Vector3 _Down;

    /// <summary>
    /// The entry currently shown on top. It is null until the first arrival, and MatchingToy
    /// branches on that.
    /// </summary>
    [HideInInspector]
    public GameObject _CurrentToy;

    private ToyEvent m_ToyEvent;

    private Truck m_Truck;

    private Transform m_Transform;

    /// <summary>
    /// Set by LoseToys when a copy is spawned and cleared on release; FixedUpdate moves the copy
    /// only while it is true.
    /// </summary>
    private bool m_IsDrag;

    private float m_Speed;

    /// <summary>
    /// Press cooldown flag: false for 0.5 s after each accepted press, so one tap pops at most one
    /// toy.
    /// </summary>
    private bool m_Instance = true;

    /// <summary>
    /// The previous top toy, recorded when a new toy arrives on an occupied point; IE_ToyDown
    /// restores its physics.
    /// </summary>
    private GameObject m_LastToy;

    /// <summary>
    /// Filled by GetToyPrefabs with n = 1 (the popped top); filled with n = 2 it goes to
    /// m_BeforeToyUp (the one below).
    /// </summary>
    private GameObject m_HideCurrentToy;

    private GameObject m_BeforeToyUp;

    /// <summary>
    /// The spawned draggable copy; its ToyEvent is cached in m_ToyEvent.
    /// </summary>
    private GameObject m_InstanceToy;

    /// <summary>
    /// Joint of the previous top toy. It is disabled during the downward tween and re-enabled in
    /// IE_ToyDown.
    /// </summary>
    private WheelJoint2D m_WheelJoint2d;

    public enum LoadingPoint
    {
        Left,
        Center,
        Right
    }

    private void Start()
    {
        // Needs a scene object tagged "Truck" that carries a Truck component.
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        m_Transform = transform;
    }

    /// <summary>
    /// down is true on press and false on release. A press pops a toy; a release ends the drag it
    /// started.
    /// </summary>
    private void OnPress(bool down)
    {
        if (down)
        {
            // The cooldown guard; IE_CDtime sets m_Instance back to true after 0.5 s.
            if (m_Instance)
            {
                // If this point's list is empty, nothing is spawned and m_IsDrag stays false, so
                // the following release does nothing.
                GetToyDataAndDelete();
                m_Truck._TruckState = Truck.TruckState.Intra;
                App.MgrAudio.MultPlay("touch_gem", 1f, 1f);
                m_Instance = false;
                StartCoroutine(IE_CDtime(0.5f));
            }
        }
        else
        {
            if (m_IsDrag)
            {
                m_IsDrag = false;
                // _OpenMove is set by the copy's trigger-stay with "Trigger_Truck". Releasing over
                // the truck loads the copy again at the point nearest its x position.
                if (m_ToyEvent._OpenMove)
                {
                    m_ToyEvent.AutomaticSelectLoadPoint(m_InstanceToy.transform);
                    m_ToyEvent.StartLoadingToys();
                    m_ToyEvent._State = ToyEvent.ToyState.Throw;
                    m_ToyEvent.ToysStateChange(m_ToyEvent._State);
                    m_ToyEvent._OpenMove = false;   
                }
                else
                {
                    // Released elsewhere, the copy gets physics back and falls.
                    m_ToyEvent._State = ToyEvent.ToyState.Throw;
                    m_ToyEvent.ToysStateChange(m_ToyEvent._State);
                    m_InstanceToy.GetComponent<Rigidbody2D>().isKinematic = false;
                    m_InstanceToy.GetComponent<Rigidbody2D>().fixedAngle = false;

                    // Props that are not loaded make the player sad
                    if (m_Truck._Switch)
                    {
						m_Truck._PlayerState = Truck.PlayerState.Sad;
						StartCoroutine(IE_SadDelaty(2f));
                        m_Truck._Switch = false;
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (m_IsDrag)
        {
            m_Speed = _Speed;

            Vector3 mousePosition = Input.mousePosition;
            // ScreenToWorldPoint needs the distance from the camera in z. With the camera at z =
            // -10, z becomes 10, which maps onto the z = 0 plane.
            mousePosition.z -= Camera.main.transform.position.z;
            Vector3 shootMousePosition = Camera.main.ScreenToWorldPoint(mousePosition);

            // The cast to Vector2 drops z; the step below is in the plane only.
            Vector2 dir = shootMousePosition - m_InstanceToy.transform.position;
            var dis = Vector3.Distance(m_InstanceToy.transform.position, shootMousePosition);
            // It steps only while 0.5 units or more away (dir / dis is the unit direction); nearer
            // it snaps onto the pointer below, so a step cannot carry it past.
            if (dis >= 0.5f)
            {
                m_InstanceToy.GetComponent<Rigidbody2D>().MovePosition(m_InstanceToy.GetComponent<Rigidbody2D>().position + (dir / dis * Time.fixedDeltaTime * m_Speed));
            }
            if (dis < 0.5f)
            {
                m_Speed = 0;
                m_InstanceToy.transform.position = shootMousePosition;
            }
            else if (dis > 0.1f)
            {
                m_Speed = _Speed;
            }
        }
    }
    /// <summary>
    /// Ends the press cooldown started in OnPress.
    /// </summary>
    private IEnumerator IE_CDtime(float time)
    {
        yield return new WaitForSeconds(time);
        m_Instance = true;
    }
    /// <summary>
    /// Matching Prefabs by Tag
    /// </summary>
    /// <param name="toy">Toys you need to generate</param>
    /// <param name="angular">toys Angle </param>
    public void MatchingToy(GameObject toy, int angular)
    {
        // Maps the tag to an index into _ToysPrefabs, and any tag not listed leaves num at 0. This
        // order differs from the ToyType enum (Q11 is 10 here but fifteenth in ToyType), so it
        // must stay in step with GetToyPrefabs, not with ToyType.
        int num = 0;
        if (toy.tag == "Helmet")
        {
            num = 0;
        }
        else if (toy.tag == "RollerSkates")
        {
            num = 1;
        }
        else if (toy.tag == "SkateBoard")
        {
            num = 2;
        }
        else if (toy.tag == "TrainToy")
        {
            num = 3;
        }
        else if (toy.tag == "ControlPlane")
        {
            num = 4;
        }
        else if (toy.tag == "Bicycle")
        {
            num = 5;
        }
        else if (toy.tag == "Target")
        {
            num = 6;
        }
        else if (toy.tag == "FaceBook")
        {
            num = 7;
        }
        else if (toy.tag == "Microscope")
        {
            num = 8;
        }
        else if (toy.tag == "StarWars")
        {
            num = 9;
        }

        else if (toy.tag == "Q11")
        {
            num = 10;
        }

        else if (toy.tag == "Q22")
        {
            num = 11;
        }
        
        else if (toy.tag == "Q33")
        {
            num = 12;
        }
        else if (toy.tag == "Q44")
        {
            num = 13;
        }

        else if (toy.tag == "Q55")
        {
            num = 14;
        }
        else if (toy.tag == "Q66")
        {
            num = 15;
        }
        else if (toy.tag == "Q77")
        {
            num = 16;
        }
        else if (toy.tag == "Q88")
        {
            num = 17;
        }
        else if (toy.tag == "PinkRollerSkates")
        {
            num = 18;
        }
        else if (toy.tag == "Telescope")
        {
            num = 19;
        }
        else if (toy.tag == "PinkHelmet")
        {
            num = 20;
        }
        else if (toy.tag == "Football")
        {
            num = 21;
        }

        // First arrival on this point: only the arriving toy is tweened here, and IE_ToyDown then
        // shows the entry.
        if (_CurrentToy == null)
        {
            _CurrentToy = _ToysPrefabs[num];
            // The random tilt chosen by ToyEvent.StartLoadingToys, so the shown entry matches the
            // arriving toy.
            _CurrentToy.transform.localRotation = Quaternion.Euler(0, 0, angular);
            TweenPosition.Begin(toy, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_ToyDown(_DownTime, toy));
        }
        else
        {
            // Occupied point: the shown toy becomes m_LastToy and is made kinematic, with a fixed
            // angle and its joint off, so that physics does not fight the tween down to _Down.
            m_LastToy = _CurrentToy;
            _CurrentToy = _ToysPrefabs[num];
            _CurrentToy.transform.localRotation = Quaternion.Euler(0, 0, angular);
            m_WheelJoint2d = m_LastToy.GetComponent<WheelJoint2D>();
            m_LastToy.GetComponent<Rigidbody2D>().isKinematic = true;
            m_LastToy.GetComponent<Rigidbody2D>().fixedAngle = true;
            m_WheelJoint2d.enabled = false;
            TweenPosition.Begin(m_LastToy, _DownTime, _Down, false);
            TweenPosition.Begin(toy, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_ToyDown(_DownTime, toy));
        }
    }

    /// <summary>
    /// Runs once per arrival. It plays the sound and, if _Switch is open, the Happy reaction, then
    /// waits the tween time and swaps the visible toys.
    /// </summary>
    private IEnumerator IE_ToyDown(float time,GameObject go)
    {
        App.MgrAudio.MultPlay("gem_incar", 1f, 1f);
		if (m_Truck._Switch)
		{
			// Loaded props make the player happy
			m_Truck._PlayerState = Truck.PlayerState.Happy;
			StartCoroutine(IE_HappyDelaty(2f));
			m_Truck._Switch = false;
		} 
        // This drop's own toys, kept because a later throw during the wait replaces the fields.
        GameObject lastToy = m_LastToy, currentToy = _CurrentToy;
        WheelJoint2D wheelJoint2d = m_WheelJoint2d;
		yield return new WaitForSeconds(time);
        // A null lastToy means no toy was pushed down for this drop.
        if (lastToy == null)
        {
            currentToy.transform.localPosition = new Vector3(0, 0, 0);
            currentToy.SetActive(true);
            // Records the arriving toy's tag, then hides that toy; from now on the entry stands in
            // for it.
            SaveToyData(go);
            go.SetActive(false);
        }
        else
        {
            // The pushed-down toy gets its physics and joint back, is hidden and reset to the
            // local origin, and is shown again by a later pop.
            lastToy.GetComponent<Rigidbody2D>().isKinematic = false;
            lastToy.GetComponent<Rigidbody2D>().fixedAngle = false;
            wheelJoint2d.enabled = true;
            lastToy.transform.localPosition = _Down;
            lastToy.SetActive(false);
            lastToy.transform.localPosition = new Vector3(0, 0, 0);
            currentToy.transform.localPosition = new Vector3(0, 0, 0);
            currentToy.GetComponent<Rigidbody2D>().fixedAngle = false;
            currentToy.SetActive(true);
            SaveToyData(go);
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Appends to the list chosen by _LoadingPoint. The last element is always the toy on top,
    /// which is what GetToyDataAndDelete pops.
    /// </summary>
    private void SaveToyData(GameObject toy)
    {
        switch (_LoadingPoint)
        {
            case LoadingPoint.Left:
                App.MgrData._TruckLoadingDataLeft.Add(toy.tag);
                break;
            case LoadingPoint.Center:
                App.MgrData._TruckLoadingDataCenter.Add(toy.tag);
                break;
            case LoadingPoint.Right:
                App.MgrData._TruckLoadingDataRight.Add(toy.tag);
                break;
        }
    }

    /// <summary>
    /// Pops the top tag of this point's list. The three cases differ only in which list they use.
    /// With one tag, the top entry is hidden and reset. With two or more, the entry below is also
    /// shown again at _Down as the new _CurrentToy. Example: [Helmet, Bicycle] hides Bicycle,
    /// spawns the Bicycle prop, shows Helmet and leaves [Helmet]. An empty list does nothing.
    /// </summary>
    private void GetToyDataAndDelete()
    {
        switch (_LoadingPoint)
        {
            case LoadingPoint.Left:
                if (App.MgrData._TruckLoadingDataLeft.Count == 1)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                    // The tag is read before RemoveAt, so LoseToys still gets it after the
                    // removal.
                    GetToyPrefabs(_currentToy,1);
                    m_HideCurrentToy.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentToy.SetActive(false);
                    App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                    LoseToys(_currentToy);
                }
                else if (App.MgrData._TruckLoadingDataLeft.Count >= 2)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                    GetToyPrefabs(_currentToy, 1);
                    m_HideCurrentToy.SetActive(false);
                    LoseToys(_currentToy);
                    var _beforeCurrentToy =
                        App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 2];
                    GetToyPrefabs(_beforeCurrentToy, 2);
                    m_BeforeToyUp.transform.localPosition = _Down;
                    // Updating _CurrentToy makes the next arrival push this re-shown toy down.
                    _CurrentToy = m_BeforeToyUp;
                    m_BeforeToyUp.SetActive(true);
                    App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                }
                break;
            case LoadingPoint.Center:
                if (App.MgrData._TruckLoadingDataCenter.Count == 1)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                    GetToyPrefabs(_currentToy, 1);
                    m_HideCurrentToy.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentToy.SetActive(false);
                    LoseToys(_currentToy);
                    App.MgrData._TruckLoadingDataCenter.RemoveAt(App.MgrData._TruckLoadingDataCenter.Count - 1);
                }
                else if (App.MgrData._TruckLoadingDataCenter.Count >= 2)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                    GetToyPrefabs(_currentToy, 1);
                    m_HideCurrentToy.SetActive(false);
                    LoseToys(_currentToy);
                    var _beforeCurrentToy =
                        App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 2];
                    GetToyPrefabs(_beforeCurrentToy, 2);
                    m_BeforeToyUp.transform.localPosition = _Down;
                    _CurrentToy = m_BeforeToyUp;
                    m_BeforeToyUp.SetActive(true);
                    App.MgrData._TruckLoadingDataCenter.RemoveAt(App.MgrData._TruckLoadingDataCenter.Count - 1);
                }
                break;
            case LoadingPoint.Right:
                if (App.MgrData._TruckLoadingDataRight.Count == 1)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                    GetToyPrefabs(_currentToy, 1);
                    m_HideCurrentToy.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentToy.SetActive(false);
                    LoseToys(_currentToy);
                    App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                }
                else if (App.MgrData._TruckLoadingDataRight.Count >= 2)
                {
                    var _currentToy =
                        App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                    GetToyPrefabs(_currentToy, 1);
                    m_HideCurrentToy.SetActive(false);
                    LoseToys(_currentToy);
                    var _beforeCurrentToy =
                        App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 2];
                    GetToyPrefabs(_beforeCurrentToy, 2);
                    m_BeforeToyUp.transform.localPosition = _Down;
                    _CurrentToy = m_BeforeToyUp;
                    m_BeforeToyUp.SetActive(true);
                    App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same tag-to-index mapping as MatchingToy, and an unknown tag gives index 0. n = 1
    /// fills m_HideCurrentToy, n = 2 fills m_BeforeToyUp, and any other n changes nothing.
    /// </summary>
    private void GetToyPrefabs(string current,int n)
    {
        int num = 0;
        if (current == "Helmet")
        {
            num = 0;
        }
        else if (current == "RollerSkates")
        {
            num = 1;
        }
        else if (current == "SkateBoard")
        {
            num = 2;
        }
        else if (current == "TrainToy")
        {
            num = 3;
        }
        else if (current == "ControlPlane")
        {
            num = 4;
        }
        else if (current == "Bicycle")
        {
            num = 5;
        }
        else if (current == "Target")
        {
            num = 6;
        }
        else if (current == "FaceBook")
        {
            num = 7;
        }
        else if (current == "Microscope")
        {
            num = 8;
        }
        else if (current == "StarWars")
        {
            num = 9;
        }
        else if (current == "Q11")
        {
            num = 10;
        }
        else if (current == "Q22")
        {
            num = 11;
        }
        else if (current == "Q33")
        {
            num = 12;
        }
        else if (current == "Q44")
        {
            num = 13;
        }
        else if (current == "Q55")
        {
            num = 14;
        }
        else if (current == "Q66")
        {
            num = 15;
        }
        else if (current == "Q77")
        {
            num = 16;
        }
        else if (current == "Q88")
        {
            num = 17;
        }
        else if (current == "PinkRollerSkates")
        {
            num = 18;
        }
        else if (current == "Telescope")
        {
            num = 19;
        }
        else if (current == "PinkHelmet")
        {
            num = 20;
        }
        else if (current == "Football")
        {
            num = 21;
        }

        if (n == 1)
        {
            m_HideCurrentToy = _ToysPrefabs[num];
        }
        if (n == 2)
        {
            m_BeforeToyUp = _ToysPrefabs[num];
        }
    }

    /// <summary>
    /// Spawns a copy of every prop whose name equals the tag, and m_InstanceToy keeps the last one
    /// spawned. With no match, nothing spawns and the drag does not start.
    /// </summary>
    private void LoseToys(string currentToy)
    {
        foreach (var item in _Props)
        {
            if (item.name == currentToy)
            {
                m_InstanceToy = Instantiate(item);
                Vector3 mousePosition = Input.mousePosition;
                mousePosition.z -= Camera.main.transform.position.z;
                Vector3 shootMousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
                // The copy appears under the pointer at z = 0, using the same screen-to-world
                // conversion as FixedUpdate.
                m_InstanceToy.transform.position = new Vector3(shootMousePosition.x, shootMousePosition.y, 0);
                // As a kinematic trigger, the copy follows the pointer without colliding. Its
                // ToyEvent enters Drag, which sets sorting order 200.
                m_InstanceToy.GetComponent<Collider2D>().isTrigger = true;
                m_InstanceToy.GetComponent<Rigidbody2D>().isKinematic = true;
                m_ToyEvent = m_InstanceToy.GetComponent<ToyEvent>();
                m_ToyEvent._State = ToyEvent.ToyState.Drag;
                m_ToyEvent.ToysStateChange(m_ToyEvent._State);
                m_IsDrag = true;
            }
        }
    }

	/// <summary>
	/// Reopens the truck reaction gate after the Sad reaction.
	/// </summary>
	private IEnumerator IE_SadDelaty(float _time)
	{
		yield return new WaitForSeconds(_time);
		m_Truck._Switch = true;
	}

	/// <summary>
	/// Reopens the gate after the Happy reaction, then re-evaluates the player state if the player
	/// is in control.
	/// </summary>
	private IEnumerator IE_HappyDelaty(float time)
	{
		yield return new WaitForSeconds(time);
		m_Truck._Switch = true;
		if (m_Truck._ControllerState == Truck.ControllerState.PlayerController)
        {
            RecognitionFingerDown();
        }
	}

    /// <summary>
    /// Identify whether more than one finger is down
    /// </summary>
    private void RecognitionFingerDown()
    {
        // Exactly one touch returns the player to Driving. Zero touches, or two or more, set the
        // truck to Intra and the player to Idle.
        if (FingerGestures.Touches.Count == 1)
        {
            m_Truck._PlayerState = Truck.PlayerState.Driving;
        }
        else
        {
            m_Truck._TruckState = Truck.TruckState.Intra;
            m_Truck._PlayerState = Truck.PlayerState.Idle;
        }
    }
}
