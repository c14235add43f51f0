/*
 * Runs the truck's car bay. When a car's right wheel enters _Trigger, the car is reparented here,
 * frozen and its name saved to App.MgrData. Tapping _OnClickTrigger releases it to drive off in
 * reverse. _State becomes Full on load and Uninstall on release. Update shows the exit button once
 * the bay has stayed Full for more than two seconds. The rod turns -90 on load and +90 on release,
 * matching the +90 turn Start gives it. Requires scene objects named Conveyor_Total and ShowButton
 * and one tagged Truck.
 */
using UnityEngine;
using System.Collections;

public class CarLoadUp : MonoBehaviour
{
	public enum LoadUpState
	{
		Empty,
		Loading,
		Full,
		Uninstall
	}

	public LoadUpState _State;

	public GameObject _OnClickTrigger;
	public GameObject _Trigger;
	public GameObject _ControllerRod;

	/// <summary>
	/// 0 until Update shows the exit button, then 1. Tapping the release trigger sets it back to 0.
	/// </summary>
	[HideInInspector]
	public int _Index;

	private Car m_Car;
	private Truck m_Truck;
	private Car_ConveyorMove m_Car_ConveyorMove;
	private LoadFoodFinish m_LoadFoodFinish;
	private GameObject m_TempCar;
	private float m_TempTime;
	private float m_StopTime = 2f;

	#region Data & Ui & Init

	void Start ()
	{
		_OnClickTrigger.SetActive (false);

		m_Car_ConveyorMove = GameObject.Find ("Conveyor_Total").GetComponent<Car_ConveyorMove> ();
		m_Truck = GameObject.FindGameObjectWithTag ("Truck").GetComponent<Truck> ();
		m_LoadFoodFinish = GameObject.Find ("ShowButton").GetComponent<LoadFoodFinish> ();

		ControllerRodAni (90);

		UIEventListener.Get (_OnClickTrigger).onClick += delegate(GameObject go) {
			OnClickCarExit ();
			// Hides the exit button only if Update had already shown it.
			if (_Index == 1) {
				_Index = 0;
				m_LoadFoodFinish.HideExitButton ();
			}
		};

		Collider2DEvent.Get (_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other) {
			
			// Other colliders, including the car's other wheels, do not start a load.
			if (other.name == "轮胎_Right") {
				
				LoadUp (other.gameObject);
			}

		};
	}

	void Update ()
	{
		if (_State == LoadUpState.Full && _Index == 0) {
			// With m_StopTime at 2, the button appears on the first frame after more than 2 s have
			// built up. _Index then becomes 1, so the button shows once per load.
			if (m_TempTime > m_StopTime) {
				_Index ++;
				m_TempTime = 0f;
				m_LoadFoodFinish.ShowExitButton ();
			}
			else {
				m_TempTime += Time.deltaTime;
			}
		} else {
			m_TempTime = 0f;
		}
	}

	#endregion

	#region Load  & UnLoad

	void LoadUp (GameObject other)
	{
		// The wheel sits two levels below the car root, so parent.parent is the object that holds
		// Car.
		m_TempCar = other.transform.parent.parent.gameObject; 
		m_TempCar.transform.parent = transform;
		m_Car = m_TempCar.GetComponent<Car> ();
		m_Car._IsStart = false;
		m_Car._CarBody.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeAll;

		// CarFactory_InitTruck.LoadCar matches this instance name, such as "Car_01(Clone)", to
		// rebuild the car.
		App.MgrData._LoadUpCarName = m_TempCar.name;
		
		for (int i = 0; i < m_Car._Wheels.Length; i++) {
			m_Car._Wheels [i].GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeAll;
		}
		
		m_Car_ConveyorMove._ConveyorCollider.enabled = true;
		m_Car_ConveyorMove.OpenAndCloseFloorCollider (false);
		// The trigger stays off while a car is in the bay. IE_OpenTrigger turns it back on one
		// second after release.
		_Trigger.SetActive (false);
		_OnClickTrigger.SetActive (true);
		
		// A non-empty _SelectBeforeCarName makes the load release the car again at once, without
		// turning the rod or making the truck Happy.
		if (m_Car_ConveyorMove._SelectBeforeCarName == string.Empty) {

			ControllerRodAni (-90);
			_State = LoadUpState.Full;
			m_Truck._PlayerState = Truck.PlayerState.Happy;
		}

		else {
			OnClickCarExit ();
		}
	}

	public void OnClickCarExit ()
	{
		m_Car._CarBody.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.None;
		
		for (int i = 0; i < m_Car._Wheels.Length; i++) {
			m_Car._Wheels [i].GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.None;
		}
		m_Car._IsStart = true;
		// With _Forward false, Car applies positive torque, so the car drives the opposite way to
		// forward.
		m_Car._Forward = false;

		App.MgrAudio.MultPlay ("car_move", 1f, 1f);

		m_Car_ConveyorMove.AutomaticMatchingPosition ();

		_OnClickTrigger.SetActive (false);
		
		
		StartCoroutine (IE_OpenTrigger ());

		if (m_Car_ConveyorMove._SelectBeforeCarName == string.Empty) {
			ControllerRodAni (90);
			m_Truck._PlayerState = Truck.PlayerState.Sad;
		}
		
		_State = LoadUpState.Uninstall;
		
	}

	IEnumerator IE_OpenTrigger ()
	{
		yield return new WaitForSeconds (1f);
		_Trigger.SetActive (true);
	}

	#endregion

	#region UI

	/// <summary>
	/// RotateAdd is relative, so each call turns the rod by number degrees over 0.3 s. Calls must
	/// alternate +90 and -90 or the rod drifts.
	/// </summary>
	public void ControllerRodAni (int number)
	{
		iTween.RotateAdd (_ControllerRod, new Vector3 (0, 0, number), 0.3f);
		App.MgrAudio.MultPlay ("switch_plastic", 1f, 1f);
	}

	#endregion
}
