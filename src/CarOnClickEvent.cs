/*
 * Handles clicks on one car slot of the conveyor and steps the load/unload cycle, whose state
 * lives in CarLoadUp._State and in Car_ConveyorMove's current and 'before' selection. A click
 * while the loading point is Empty and nothing is selected lifts the conveyor to this slot and
 * launches a moving copy of the car. Clicks while Loading or Uninstall only queue this slot, and a
 * click while Full starts an unload. When a car's checked collider enters this slot's
 * _StopTrigger, CarPlace parks it and either ends the cycle or asks Car_ConveyorMove to launch the
 * queued car.
 */
using UnityEngine;
using System.Collections;


public class CarOnClickEvent : MonoBehaviour
{
	//Position State
	public enum CarPositionState{Full, Empty };

	//Car Type
	public enum CarType{ Car01 = 0, Car02, Car03, Car04, Car05 };
	public CarType _Type = CarType.Car05;

	/// <summary>
	/// Full while this slot shows its parked car; set Empty when the car leaves and Full again in
	/// CarPlace, and Car_ConveyorMove reads it to decide which slot colliders to re-enable.
	/// </summary>
	public CarPositionState _PosState;

	//Normally Car MeshObject.
	public GameObject _Car;
	public GameObject _CarPrefab;
	public GameObject _StopTrigger;
	public LoadFoodFinish _LoadFoodFinish;

	[HideInInspector]
	public Collider2D _Collider;

	private Transform m_Transform;
	private GameObject m_TempCar;
	private Collider2D m_OnClickTrigger;
	private Car_ConveyorMove m_Car_ConveyorMove;
	private CarLoadUp m_CarLoadUp;
	private Car m_Car;
	private Coroutine m_ClickAnimation;

	void Start()
	{
		m_Transform = transform;
		m_OnClickTrigger = transform.GetComponent<Collider2D>();
		_Collider = transform.GetComponent<Collider2D>();
		// Both lookups use exact scene object names; if either object is missing or lacks the
		// component, Start throws a null reference.
		m_Car_ConveyorMove = GameObject.Find("Conveyor_Total").GetComponent<Car_ConveyorMove>();
		m_CarLoadUp = GameObject.Find("CarLoadUpPoint").GetComponent<CarLoadUp>();

		//Car Stop Trigger Event.
		_StopTrigger.SetActive(false);
		Collider2DEvent.Get(_StopTrigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other) {
			if(other.name == "轮胎_Left")
			{
				// The matched collider sits two levels below the car's root object, so
				// parent.parent is the whole car that gets parked.
				m_TempCar = other.transform.parent.parent.gameObject;
				CarPlace(m_TempCar);
			}
		};
	}

	//Listen to the car (collider) click event.
	void OnClick()
	{
		// State machine on the shared loading point: Empty starts a load, Loading and Uninstall
		// only move the old selection to 'before' and record this slot, and Full starts an unload.
		if(m_CarLoadUp._State == CarLoadUp.LoadUpState.Empty)
		{
			//b.Set loading State
			m_CarLoadUp._State = CarLoadUp.LoadUpState.Loading;

			//1.Simulate the selection after selecting to play the car.
			if(m_Car_ConveyorMove._SelectCurrentCarName == string.Empty)
			{
				m_Car_ConveyorMove._SelectCurrentCarName = m_Transform.name;
				m_Car_ConveyorMove._SelectCurrentCarPos = m_Transform;

				//2.Adjust the conveyor position to the target.
				CarLiftTargetPosition(m_Transform.name);
			
				//3.Make the corresponding car run the handling program.
				StartCoroutine(IE_InitCar());

				//4.Prohibit this collider again.
				_Collider.enabled = false;
				_PosState = CarPositionState.Empty;

				if(m_CarLoadUp._Index == 1)
				{
					m_CarLoadUp._Index = 0;
					_LoadFoodFinish.HideExitButton();
				}
			}

			//2.Simulate to reselect the car
			else
			{
				m_Car_ConveyorMove._SelectCurrentCarName = m_Transform.name;
				m_Car_ConveyorMove._SelectCurrentCarPos = m_Transform;
			}
		}
		else if(m_CarLoadUp._State == CarLoadUp.LoadUpState.Loading)
		{
			// Keeping the old selection as 'before' tells CarPlace that another car is queued once
			// the current one is parked.
			m_Car_ConveyorMove._SelectBeforeCarName = m_Car_ConveyorMove._SelectCurrentCarName;
			m_Car_ConveyorMove._SelectBeforeCarPos = m_Car_ConveyorMove._SelectCurrentCarPos;

			m_Car_ConveyorMove._SelectCurrentCarName = m_Transform.name;
			m_Car_ConveyorMove._SelectCurrentCarPos = m_Transform;
		}
		else if(m_CarLoadUp._State == CarLoadUp.LoadUpState.Full)
		{
			//1.Set uninstall state.
			m_CarLoadUp._State = CarLoadUp.LoadUpState.Uninstall;
			// Only a click with no 'before' car recorded starts the unload; otherwise the state
			// still becomes Uninstall but nothing else happens.
			if(m_Car_ConveyorMove._SelectBeforeCarName == string.Empty)
			{
				//2.Take out the replicated car in CarLoadUp and uninstall it from the car.
				//  Adjust the conveyor position to the target.
				CarLiftTargetPosition(m_Car_ConveyorMove._SelectCurrentCarName);
				m_CarLoadUp.OnClickCarExit();

				//3.Record the previous car.
				m_Car_ConveyorMove._SelectBeforeCarName = m_Car_ConveyorMove._SelectCurrentCarName;
				m_Car_ConveyorMove._SelectBeforeCarPos = m_Car_ConveyorMove._SelectCurrentCarPos;

				m_Car_ConveyorMove._SelectCurrentCarName = m_Transform.name;
				m_Car_ConveyorMove._SelectCurrentCarPos = m_Transform;

				if(m_CarLoadUp._Index == 1)
				{
					m_CarLoadUp._Index = 0;
					_LoadFoodFinish.HideExitButton();
				}
			}
		}

		else if(m_CarLoadUp._State == CarLoadUp.LoadUpState.Uninstall)
		{
			m_Car_ConveyorMove._SelectBeforeCarName = m_Car_ConveyorMove._SelectCurrentCarName;
			m_Car_ConveyorMove._SelectBeforeCarPos = m_Car_ConveyorMove._SelectCurrentCarPos;
			
			m_Car_ConveyorMove._SelectCurrentCarName = m_Transform.name;
			m_Car_ConveyorMove._SelectCurrentCarPos = m_Transform;
		}

		//Reset Animation.
		if(m_ClickAnimation != null)
		{
			StopCoroutine(m_ClickAnimation);
		}
		m_ClickAnimation = StartCoroutine(IE_ClickAnimation());
	}

	#region Cooperate Animation.
	IEnumerator IE_ClickAnimation()
	{
		//Click Car SE
		OnClickCarAudio();

		// Bounce of grow to 1.1, shrink to 0.8 and settle at 1.0, each step 0.1 s, about 0.3 s in
		// total.
		TweenScale.Begin(_Car, 0.1f, new Vector3(1.1f, 1.1f, 1.1f));
		yield return new WaitForSeconds(0.1f);
		TweenScale.Begin(_Car, 0.1f, new Vector3(0.8f, 0.8f, 0.8f));
		yield return new WaitForSeconds(0.1f);
		TweenScale.Begin(_Car, 0.1f, new Vector3(1.0f, 1.0f, 1.0f));
	}

	private void OnClickCarAudio()
	{
		// Random.Range with ints excludes the upper bound, so num is 0 or 1 and each sound plays
		// with equal odds.
		int num = Random.Range(0, 2);
		if(num == 0)
		{
			App.MgrAudio.MultPlay("car_alarm_2");
		}
		else if(num == 1)
		{
			App.MgrAudio.MultPlay("car_alarm_1");
		}
	}

	IEnumerator IE_InitCar()
	{
		// The 0.45 s wait falls inside the 0.5 s conveyor tween that CarLiftTargetPosition started
		// just before.
		yield return new WaitForSeconds(0.45f);
		
		//1.Instantiate the car prefab.
		GameObject go  = Instantiate(_CarPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		go.transform.parent = m_Transform;
		go.transform.localPosition = _Car.transform.localPosition;
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_Car.SetActive(false);

		//2.Start the movement play AddForce.
		m_Car = go.GetComponent<Car>();
		m_Car._IsStart = true;
		m_Car._Forward = true;
		App.MgrAudio.MultPlay("car_move");

		//3.After the car reaches the stop trigger and the conveyor-end detection floor, open the stop trigger.
		yield return new WaitForSeconds(0.5f);
		_StopTrigger.SetActive(true);
	}
	#endregion

	private void CarLiftTargetPosition(string name)
	{
		// Maps the slot name to a conveyor layer and moves the conveyor there; an unrecognised
		// name leaves the conveyor where it is.
		if(name == "Car01_Collider")
		{
			m_Car_ConveyorMove._CarLayer = Car_ConveyorMove.SelectCarLayer.One;
			m_Car_ConveyorMove.AutomaticMatchingPosition();
		}
		else if(name == "Car02_Collider")
		{
			m_Car_ConveyorMove._CarLayer = Car_ConveyorMove.SelectCarLayer.Two;
			m_Car_ConveyorMove.AutomaticMatchingPosition();
		}
		else if(name == "Car03_Collider")
		{
			m_Car_ConveyorMove._CarLayer = Car_ConveyorMove.SelectCarLayer.Three;
			m_Car_ConveyorMove.AutomaticMatchingPosition();
		}
		else if(name == "Car04_Collider")
		{
			m_Car_ConveyorMove._CarLayer = Car_ConveyorMove.SelectCarLayer.Four;
			m_Car_ConveyorMove.AutomaticMatchingPosition();
		}
		else if(name == "Car05_Collider")
		{
			m_Car_ConveyorMove._CarLayer = Car_ConveyorMove.SelectCarLayer.Five;
			m_Car_ConveyorMove.AutomaticMatchingPosition();
		}
	}

	private void CarPlace(GameObject go)
	{
		_PosState = CarPositionState.Full;
		_Collider.enabled = true;
		
		go.transform.parent = m_Transform;
		go.transform.localPosition = _Car.transform.localPosition;
		m_Car = go.GetComponent<Car>();
		m_Car._CarBody.GetComponent<Rigidbody2D>().isKinematic = true;
		m_Car._IsStart = false;
		m_OnClickTrigger.enabled = true;
		_StopTrigger.SetActive(false);
		_Car.SetActive(true);
		Destroy(go);
		
		// With no queued car the cycle ends: the selection is cleared and the loading point
		// returns to Empty. Otherwise the conveyor moves to the queued slot and, 0.45 s later,
		// SelectCarInitCar launches that car and clears the 'before' record.
		if(m_Car_ConveyorMove._SelectBeforeCarName == string.Empty)
		{
			m_Car_ConveyorMove._SelectCurrentCarName = string.Empty;
			m_Car_ConveyorMove._SelectCurrentCarPos = null;
			m_CarLoadUp._State = CarLoadUp.LoadUpState.Empty;
			_PosState = CarPositionState.Full;
		}
		else
		{
			CarLiftTargetPosition(m_Car_ConveyorMove._SelectCurrentCarName);
			StartCoroutine(IE_OpenNestCar());
		}
	}

	//Open the car that has just been lifted.
	IEnumerator IE_OpenNestCar()
	{
		yield return new WaitForSeconds(0.45f);
		m_Car_ConveyorMove.SelectCarInitCar(m_Car_ConveyorMove._SelectCurrentCarName, m_Car_ConveyorMove._SelectCurrentCarPos);
	}
}
