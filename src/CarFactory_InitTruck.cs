/*
 * Builds the player's truck at startup from the choices stored in App.MgrData._TrackInfo. In
 * Loading and Experience modes, Awake instantiates the chosen body prefab, plays the chosen light
 * animation and requests the exhaust and wheel sprites. Loading also clears the star count and the
 * loaded-car name. Experience also spawns the exhaust smoke and the car recorded by CarLoadUp,
 * hands the truck to the player with physics-driven bodies, starts the engine sound, and one
 * second later sounds the horn that matches the light. InitTruckBody must run first, because the
 * later steps read the m_Truck, m_Animator and m_CarInitTransform it sets.
 */
using UnityEngine;
using System.Collections;

public class CarFactory_InitTruck : MonoBehaviour
{
	/// <summary>
	/// Chooses what Awake builds. Defult matches neither branch, so in that mode nothing is
	/// created.
	/// </summary>
	public enum Modle
	{
		Defult,
		Loading,
		Experience
	}

	public GameObject[] _Cars;
	public GameObject[] _Trucks;

	private GameObject m_TempTruck;
	private Animator m_Animator;
	private Transform m_Transform;
	private Truck m_Truck;
	private Transform m_CarInitTransform;


	public Modle _Modle = Modle.Loading;

	void Awake ()
	{
			// 初始化

		m_Transform = transform;

		if (_Modle == Modle.Loading) {

			InitTruckBody ();
			InitLight ();

			// Resets per-session data. CarLoadUp.LoadUp later stores a car's instance name here,
			// and LoadCar reads it back in Experience mode.
			App.MgrData._StarCount = 0;
			App.MgrData._LoadUpCarName = string.Empty;

			ChangeExhaustAndWheelSprite ();
		}

		else if (_Modle == Modle.Experience) {

			App.MgrAudio.Play ("game_guilty_pleasure_loop",true);
			// 加载数据

			InitTruckBody ();
			InitLight ();
			ChangeExhaustAndWheelSprite ();
			LoadSmoke (App.MgrData._TrackInfo.Track_Exhaust);
			LoadCar ();

			// 初始化状态

			m_Truck._ControllerState = Truck.ControllerState.PlayerController;

			// Kinematic bodies ignore forces. Clearing the flag lets the truck body and trailer
			// move under physics once the player controls them.
			m_Truck._TruckBody.GetComponent <Rigidbody2D>().isKinematic = false;
			m_Truck._Trailer.GetComponent <Rigidbody2D>().isKinematic = false;
			
			m_Truck._TruckState = Truck.TruckState.Intra;
			m_Truck._TruckAudio = Truck.TruckAudio.Engine_Start;
			
			m_Truck.TruckAudioSwith (m_Truck._TruckAudio);

			// Runs alongside the engine-start sound, so the horn sounds one second after Awake.
			StartCoroutine (IE_LightAudio(App.MgrData._TrackInfo.Track_Light));

		}
	}

	#region Truck

	void InitTruckBody ()
	{
		//车身
		// An unmatched body name gives truck 0.
		int v_num = 0;
		switch (App.MgrData._TrackInfo.Track_Body) {
				case "车身1":
						v_num = 0;
						break;
				case "车身2":
						v_num = 1;
						break;
				case "车身3":
						v_num = 2;
						break;
				case "车身4":
						v_num = 3;
						break;
				case "车身5":
						v_num = 4;
						break;
				case "车身6":
						v_num = 5;
						break;
		}
		// Parenting and then zeroing the local position puts the truck at this object's origin.
		// For example, "车身3" gives v_num 2, the third prefab, so _Trucks needs six entries to
		// cover every name.
		m_TempTruck = Instantiate (_Trucks [v_num]);
		m_TempTruck.transform.parent = m_Transform;
		m_TempTruck.transform.localPosition = new Vector3 (0, 0, 0);

		m_Truck = m_TempTruck.GetComponent <Truck> ();
		m_Animator = m_Truck._Lights.GetComponent<Animator> ();

		// LoadCar parents the car under this point. If no scene object has this name, Find returns
		// null and reading .transform throws.
		m_CarInitTransform = GameObject.Find ("CarLoadUpPoint").transform;
	}

	/// <summary>
	/// Plays the animator state for the light choice, so "灯2" plays Light02. An unmatched name
	/// plays nothing. Needs m_Animator from InitTruckBody.
	/// </summary>
	void InitLight ()
	{
		//灯
		switch (App.MgrData._TrackInfo.Track_Light) {
		case "灯1":
			m_Animator.Play ("Light01");
			break;
		case "灯2":
			m_Animator.Play ("Light02");
			break;
		case "灯3":
			m_Animator.Play ("Light03");
			break;
		case "灯4":
			m_Animator.Play ("Light04");
			break;
		case "灯5":
			m_Animator.Play ("Light05");
			break;
		}
	}

	/// <summary>
	/// Called only in Experience mode. After a one-second wait it plays the matching horn once with
	/// loop false, so "灯4" plays top_horn4. An unmatched name plays nothing.
	/// </summary>
	IEnumerator IE_LightAudio (string name)
	{
		yield return new WaitForSeconds(1f);
		switch (name) {
		case "灯1":

			App.MgrAudio.Play ("top_horn1",false);
			
			break;
		case "灯2":

			App.MgrAudio.Play ("top_horn2",false);
			
			break;
		case "灯3":

			App.MgrAudio.Play ("top_horn3",false);
			
			break;
		case "灯4":

			App.MgrAudio.Play ("top_horn4",false);
			
			break;
		case "灯5":

			App.MgrAudio.Play ("top_horn5",false);
			
			break;
		}
	}

	#endregion

	#region Exhaust & Wheel

	/// <summary>
	/// Sprites arrive through callbacks, so each renderer changes whenever CreateSprite invokes its
	/// lambda. m_Wheel is declared inside the loop, so every lambda captures its own wheel's
	/// renderer.
	/// </summary>
	void ChangeExhaustAndWheelSprite ()
	{
		var m_Exhaust = m_Truck._Exhaust.GetComponent<SpriteRenderer> ();
		App.MgrPrefab.CreateSprite (App.MgrData._TrackInfo.Track_Exhaust, (exhaust =>{
			m_Exhaust.sprite = exhaust;
		}), PrefabFrom.Auto);

		for (int i = 0; i < m_Truck._Wheels.Length; i++) {

			var m_Wheel = m_Truck._Wheels [i].GetComponent<SpriteRenderer> ();
			App.MgrPrefab.CreateSprite (App.MgrData._TrackInfo.Track_Wheel, (sp =>{
				m_Wheel.sprite = sp;
			}), PrefabFrom.Auto);
		}
	}

	#endregion

	/// <summary>
	/// Puts the smoke prefab under the exhaust at its origin with unit scale and records its
	/// colour. "排气管n" uses _Smokes[n-1]. An unmatched name leaves _Smoke and _SmokeType unchanged.
	/// </summary>
	void LoadSmoke (string m_exhaust)
	{
		switch (m_exhaust) {
		case "排气管1":

			m_Truck._Smoke = Instantiate (m_Truck._Smokes [0]);
			m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
			m_Truck._Smoke.transform.localPosition = new Vector3 (0, 0, 0);
			m_Truck._Smoke.transform.localScale = new Vector3 (1, 1, 1);
			m_Truck._SmokeType = Truck.SmokeType.Red;
			break;
		case "排气管2":

			m_Truck._Smoke = Instantiate (m_Truck._Smokes [1]);
			m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
			m_Truck._Smoke.transform.localPosition = new Vector3 (0, 0, 0);
			m_Truck._Smoke.transform.localScale = new Vector3 (1, 1, 1);
			m_Truck._SmokeType = Truck.SmokeType.Yellow;
			break;
		case "排气管3":

			m_Truck._Smoke = Instantiate (m_Truck._Smokes [2]);
			m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
			m_Truck._Smoke.transform.localPosition = new Vector3 (0, 0, 0);
			m_Truck._Smoke.transform.localScale = new Vector3 (1, 1, 1);
			m_Truck._SmokeType = Truck.SmokeType.Blue;
			break;
		case "排气管4":
			m_Truck._Smoke = Instantiate (m_Truck._Smokes [3]);
			m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
			m_Truck._Smoke.transform.localPosition = new Vector3 (0, 0, 0);
			m_Truck._Smoke.transform.localScale = new Vector3 (1, 1, 1);
			m_Truck._SmokeType = Truck.SmokeType.Green;
			break;
		case "排气管5":
			m_Truck._Smoke = Instantiate (m_Truck._Smokes [4]);
			m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
			m_Truck._Smoke.transform.localPosition = new Vector3 (0, 0, 0);
			m_Truck._Smoke.transform.localScale = new Vector3 (1, 1, 1);
			m_Truck._SmokeType = Truck.SmokeType.Orange;
			break;
		}
	}

	/// <summary>
	/// Recreates the car whose instance name CarLoadUp stored, so "Car_03(Clone)" spawns _Cars[2].
	/// Scale is set before parenting, and assigning parent keeps world scale, so the car keeps a
	/// world scale of 0.2. After a Loading reset the name is empty and no car appears.
	/// </summary>
	void LoadCar ()
	{
		switch (App.MgrData._LoadUpCarName) {
		case "Car_01(Clone)":
				{
					GameObject m_Car = Instantiate (_Cars [0], new Vector3 (0, 0, 0), Quaternion.identity);
					m_Car.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
					m_Car.transform.parent = m_CarInitTransform;
					m_Car.transform.localPosition = new Vector3 (0, 0, 0);
					// The prefab needs its collider-bearing object as child 0, or GetComponent
					// returns null and this line throws.
					m_Car.transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;
				}
			break;
		case "Car_02(Clone)":
				{
					GameObject m_Car = Instantiate (_Cars [1], new Vector3 (0, 0, 0), Quaternion.identity);
					m_Car.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
					m_Car.transform.parent = m_CarInitTransform;
					m_Car.transform.localPosition = new Vector3 (0, 0, 0);
					m_Car.transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;
				}
			break;
		case "Car_03(Clone)":
				{
					GameObject m_Car = Instantiate (_Cars [2], new Vector3 (0, 0, 0), Quaternion.identity);
					m_Car.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
					m_Car.transform.parent = m_CarInitTransform;
					m_Car.transform.localPosition = new Vector3 (0, 0, 0);
					m_Car.transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;
				}
			break;
		case "Car_04(Clone)":
				{
					GameObject m_Car = Instantiate (_Cars [3], new Vector3 (0, 0, 0), Quaternion.identity);
					m_Car.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
					m_Car.transform.parent = m_CarInitTransform;
					m_Car.transform.localPosition = new Vector3 (0, 0, 0);
					m_Car.transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;
				}
			break;
		case "Car_05(Clone)":
				{
					GameObject m_Car = Instantiate (_Cars [4], new Vector3 (0, 0, 0), Quaternion.identity);
					m_Car.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
					m_Car.transform.parent = m_CarInitTransform;
					m_Car.transform.localPosition = new Vector3 (0, 0, 0);
					m_Car.transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;
				}
			break;
		}
	}

}
