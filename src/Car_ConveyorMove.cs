/*
 * Moves a vertical conveyor that holds five car slots and launches queued cars for
 * CarOnClickEvent. Selecting a layer tweens the conveyor to y = -layerIndex * 3.6 and disables
 * every slot collider, re-enabling the Full ones after the 0.5 s tween. Dragging and releasing let
 * the player scroll the conveyor within bounds, and Update swaps each frame between the conveyor
 * collider and the floor colliders depending on CarLoadUp's state. SelectCarInitCar spawns a
 * moving copy of the chosen car and clears the 'before' selection, which lets
 * CarOnClickEvent.CarPlace end the cycle when that car is parked.
 */
using UnityEngine;
using System.Collections;

public class Car_ConveyorMove : MonoBehaviour
{
	//Car Position Layer
	public enum SelectCarLayer{One, Two, Three, Four, Five};
	/// <summary>
	/// Three is the default, so Start places the conveyor at -2 * 3.6 = -7.2.
	/// </summary>
	public SelectCarLayer _CarLayer = SelectCarLayer.Three;

	//Car Collider
	public Collider2D[] _FloorCollider;
	public Collider2D[] _CarColliders;

	//Car
	public GameObject[] _Car;
	/// <summary>
	/// _Car, _CarPrefabs and _StopTrigger are read by fixed index 0 to 4, matching Car01_Collider
	/// to Car05_Collider, so each needs five entries in that order.
	/// </summary>
	public GameObject[] _CarPrefabs;
	public GameObject[] _StopTrigger;

	//Conveyor
	public Collider2D _ConveyorCollider;
	public GameObject _Conveyor;

	//Select Car Name
	[HideInInspector]
	public string _SelectCurrentCarName = string.Empty;
	/// <summary>
	/// Non-empty while another car is queued behind the one in flight; string.Empty means none, and
	/// CarPlace checks it to decide whether to launch the next car.
	/// </summary>
	[HideInInspector]
	public string _SelectBeforeCarName = string.Empty;

	//Select Car Position
	[HideInInspector]
	public Transform _SelectCurrentCarPos;
	[HideInInspector]
	public Transform _SelectBeforeCarPos;

	private CarLoadUp m_CarLoadUp;
	private CarOnClickEvent m_CarOnClickEvent;
	private Car m_Car;
	private Vector3 m_V3 = Vector3.zero;

	//Catch Variable
	private float m_MoveUint = 3.6f;
	/// <summary>
	/// Drag scale: world y moves by delta.y * 0.02, so a drag delta of 50 moves the conveyor 1
	/// unit.
	/// </summary>
	private float m_Rate = 0.02f;
	private float m_UpOffestY = 0f;
	/// <summary>
	/// Layer Five sits at -4 * 3.6 = -14.4, so the rest range 0 to -14.4 spans exactly the five
	/// layer positions.
	/// </summary>
	private float m_DownOffestY = -14.4f;

	void Start()
	{
		//Init.
		m_CarLoadUp = GameObject.Find("CarLoadUpPoint").GetComponent<CarLoadUp>();
		AutomaticMatchingPosition();
		StartCoroutine(IE_ArriveTargetPos());
		OpenAndCloseFloorCollider(false);
	}

	/// <summary>
	/// Runs every frame, so any other change to these colliders is overwritten on the next frame;
	/// the floor colliders are on only while CarLoadUp is in a state other than Full or Empty.
	/// </summary>
	void Update()
	{
		//Open and Close floorCollider
		if(m_CarLoadUp._State == CarLoadUp.LoadUpState.Full || m_CarLoadUp._State == CarLoadUp.LoadUpState.Empty)
		{
			OpenAndCloseFloorCollider(false);
		}
		else
		{
			OpenAndCloseFloorCollider(true);
		}
	}

	//Drag conveyor event.
	void OnDrag(Vector2 delta)
	{
		// Hard limit of 4 units past the rest range, from 4 down to -18.4; a drag event that finds
		// the conveyor beyond it snaps it to the limit and drops that delta.
		if(_Conveyor.transform.localPosition.y > m_UpOffestY + 4)
		{
			_Conveyor.transform.localPosition = new Vector3(_Conveyor.transform.localPosition.x, m_UpOffestY + 4, 0);
		}
		else if(_Conveyor.transform.localPosition.y < m_DownOffestY - 4)
		{
			_Conveyor.transform.localPosition = new Vector3(_Conveyor.transform.localPosition.x, m_DownOffestY - 4, 0);
		}
		else
		{
			m_V3.y = delta.y * m_Rate;
			_Conveyor.transform.position += m_V3;
		}
	}

	void OnPress(bool down)
	{
		// On release the conveyor eases back into 0 to -14.4 over 0.5 s; inside that range it
		// stays where the drag left it.
		if(!down)
		{
			if(_Conveyor.transform.localPosition.y > m_UpOffestY)
			{
				TweenPosition.Begin(_Conveyor, 0.5f, new Vector3(_Conveyor.transform.localPosition.x, m_UpOffestY, 0.0f), false);
			}
			if(_Conveyor.transform.localPosition.y < m_DownOffestY)
			{
				TweenPosition.Begin(_Conveyor, 0.5f, new Vector3(_Conveyor.transform.localPosition.x, m_DownOffestY, 0.0f), false);
			}
		}
	}

	public void AutomaticMatchingPosition()
	{
		// Every slot collider is disabled while the conveyor moves, so no slot can be clicked
		// mid-tween; IE_OpenCarColliders re-enables the Full ones 0.5 s later.
		for(int i = 0; i < _CarColliders.Length; i++)
		{
			_CarColliders[i].enabled = false;
		}

		// Layer index n maps to y = -n * 3.6, for example Four gives -10.8, while x and z keep
		// their current values.
		switch (_CarLayer)
		{
		case SelectCarLayer.One:
			Vector3 targetPos1 = new Vector3(_Conveyor.transform.localPosition.x, 0 * m_MoveUint, _Conveyor.transform.localPosition.z);
			TweenPosition.Begin(_Conveyor, 0.5f, targetPos1);
			ConveyorMoveAudio(targetPos1);
			break;

		case SelectCarLayer.Two:
			Vector3 targetPos2 = new Vector3(_Conveyor.transform.localPosition.x, -1 * m_MoveUint, _Conveyor.transform.localPosition.z);
			TweenPosition.Begin(_Conveyor, 0.5f, targetPos2);
			ConveyorMoveAudio(targetPos2);
			break;

		case SelectCarLayer.Three:
			Vector3 targetPos3 = new Vector3(_Conveyor.transform.localPosition.x, -2 * m_MoveUint, _Conveyor.transform.localPosition.z);
			TweenPosition.Begin(_Conveyor, 0.5f, targetPos3);
			ConveyorMoveAudio(targetPos3);
			break;

		case SelectCarLayer.Four:
			Vector3 targetPos4 = new Vector3(_Conveyor.transform.localPosition.x, -3 * m_MoveUint, _Conveyor.transform.localPosition.z);
			TweenPosition.Begin(_Conveyor, 0.5f, targetPos4);
			ConveyorMoveAudio(targetPos4);
			break;

		case SelectCarLayer.Five:
			Vector3 targetPos5 = new Vector3(_Conveyor.transform.localPosition.x, -4 * m_MoveUint, _Conveyor.transform.localPosition.z);
			TweenPosition.Begin(_Conveyor, 0.5f, targetPos5);
			ConveyorMoveAudio(targetPos5);
			break;

		default:
			break;
		}
		StartCoroutine(IE_OpenCarColliders());
	}

	private void ConveyorMoveAudio(Vector3 m_v3)
	{
		// Compares the current y with the target: a lower target plays conveyor_2, a higher one
		// conveyor_1, and no sound plays when they are equal.
		if(_Conveyor.transform.localPosition.y > m_v3.y)
		{
			App.MgrAudio.Play("conveyor_2", false, 1f, 1f);
		}
		else if(_Conveyor.transform.localPosition.y < m_v3.y)
		{
			App.MgrAudio.Play("conveyor_1", false, 1f, 1f);
		}
	}

	IEnumerator IE_OpenCarColliders()
	{
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < _CarColliders.Length; i++)
		{
			// Each slot collider needs a CarOnClickEvent on the same object, or GetComponent
			// returns null and the loop throws.
			CarOnClickEvent carOnClickEvent = _CarColliders[i].GetComponent<CarOnClickEvent>();
			if(carOnClickEvent._PosState == CarOnClickEvent.CarPositionState.Full)
			{
				_CarColliders[i].enabled = true;
			}
			else if(carOnClickEvent._PosState == CarOnClickEvent.CarPositionState.Empty)
			{
				_CarColliders[i].enabled = false;
			}
		}
	}

	//Instantiate the car prefab.
	public void SelectCarInitCar(string name, Transform m_transform)
	{
		// Only the five slot names are handled; any other name, including string.Empty, does
		// nothing and leaves the 'before' selection set.
		switch (name)
		{
		case "Car01_Collider":
			GameObject go1  = Instantiate(_CarPrefabs[0], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			go1.transform.parent = m_transform;
			go1.transform.localPosition = _Car[0].transform.localPosition;
			go1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CarOnClickEvent = m_transform.GetComponent<CarOnClickEvent>();
			// Marks the slot Empty and disables its collider before launching, as
			// CarOnClickEvent.OnClick does for a first load.
			m_CarOnClickEvent._PosState = CarOnClickEvent.CarPositionState.Empty;
			m_CarOnClickEvent._Collider.enabled = false;
			_Car[0].SetActive(false);
			m_Car = go1.GetComponent<Car>();
			m_Car._IsStart = true;
			m_Car._Forward = true;
			StartCoroutine(IE_OpenStopTrigger(_StopTrigger[0]));
			// Clearing 'before' makes the next CarPlace call take the end-of-cycle branch instead
			// of launching yet another car.
			_SelectBeforeCarName = string.Empty;
			_SelectBeforeCarPos = null;
			break;

		case "Car02_Collider":
			GameObject go2  = Instantiate(_CarPrefabs[1], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			go2.transform.parent = m_transform;
			go2.transform.localPosition = _Car[1].transform.localPosition;
			go2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CarOnClickEvent = m_transform.GetComponent<CarOnClickEvent>();
			m_CarOnClickEvent._PosState = CarOnClickEvent.CarPositionState.Empty;
			m_CarOnClickEvent._Collider.enabled = false;
			_Car[1].SetActive(false);
			m_Car = go2.GetComponent<Car>();
			m_Car._IsStart = true;
			m_Car._Forward = true;
			StartCoroutine(IE_OpenStopTrigger(_StopTrigger[1]));
			_SelectBeforeCarName = string.Empty;
			_SelectBeforeCarPos = null;
			break;

		case "Car03_Collider":
			GameObject go3  = Instantiate(_CarPrefabs[2], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			go3.transform.parent = m_transform;
			go3.transform.localPosition = _Car[2].transform.localPosition;
			go3.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CarOnClickEvent = m_transform.GetComponent<CarOnClickEvent>();
			m_CarOnClickEvent._PosState = CarOnClickEvent.CarPositionState.Empty;
			m_CarOnClickEvent._Collider.enabled = false;
			_Car[2].SetActive(false);
			m_Car = go3.GetComponent<Car>();
			m_Car._IsStart = true;
			m_Car._Forward = true;
			StartCoroutine(IE_OpenStopTrigger(_StopTrigger[2]));
			_SelectBeforeCarName = string.Empty;
			_SelectBeforeCarPos = null;
			break;

		case "Car04_Collider":
			GameObject go4  = Instantiate(_CarPrefabs[3], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			go4.transform.parent = m_transform;
			go4.transform.localPosition = _Car[3].transform.localPosition;
			go4.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CarOnClickEvent = m_transform.GetComponent<CarOnClickEvent>();
			m_CarOnClickEvent._PosState = CarOnClickEvent.CarPositionState.Empty;
			m_CarOnClickEvent._Collider.enabled = false;
			_Car[3].SetActive(false);
			m_Car = go4.GetComponent<Car>();
			m_Car._IsStart = true;
			m_Car._Forward = true;
			StartCoroutine(IE_OpenStopTrigger(_StopTrigger[3]));
			_SelectBeforeCarName = string.Empty;
			_SelectBeforeCarPos = null;
			break;

		case "Car05_Collider":
			GameObject go5  = Instantiate(_CarPrefabs[4], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			go5.transform.parent = m_transform;
			go5.transform.localPosition = _Car[4].transform.localPosition;
			go5.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CarOnClickEvent = m_transform.GetComponent<CarOnClickEvent>();
			m_CarOnClickEvent._PosState = CarOnClickEvent.CarPositionState.Empty;
			m_CarOnClickEvent._Collider.enabled = false;
			_Car[4].SetActive(false);
			m_Car = go5.GetComponent<Car>();
			m_Car._IsStart = true;
			m_Car._Forward = true;
			StartCoroutine(IE_OpenStopTrigger(_StopTrigger[4]));
			_SelectBeforeCarName = string.Empty;
			_SelectBeforeCarPos = null;
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Arms a slot's stop trigger 0.5 s after launch; CarPlace deactivates it again.
	/// </summary>
	IEnumerator IE_OpenStopTrigger(GameObject _collider)
	{
		yield return new WaitForSeconds(0.5f);
		_collider.SetActive(true);
	}

	IEnumerator IE_ArriveTargetPos()
	{
		yield return new WaitForSeconds(0.3f);
		_ConveyorCollider.enabled = true;
	}

	//Open and Close floorCollider
	public void OpenAndCloseFloorCollider(bool Open)
	{
		// The conveyor collider and the floor colliders are always left in opposite states.
		if(Open)
		{
			_ConveyorCollider.enabled = false;
			for(int i = 0; i < _FloorCollider.Length; i++)
			{
				_FloorCollider[i].enabled = true;
			}
		}
		else
		{
			_ConveyorCollider.enabled = true;
			for(int i = 0; i < _FloorCollider.Length; i++)
			{
				_FloorCollider[i].enabled = false; 
			}
		}
	}
}
