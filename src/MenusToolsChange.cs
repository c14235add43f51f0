/*
 * Slides the factory conveyor between four part stations (body, wheels, lights, exhaust) and
 * finally off screen. A caller sets tools to a step and isMove to true, and the next Update
 * performs one move. That move disables the colliders and plays the conveyor sound. It places the
 * next station at its measured gap and tweens the outgoing and incoming stations left while the
 * background follows. After F_TempTime seconds, ShowHide re-enables the colliders (except on
 * exit), hides the outgoing station, clears InstallationEvent._isInstance and parents the
 * background to the centred station. isMoving stays true for the whole slide.
 */
using UnityEngine;
using System.Collections;

public class MenusToolsChange : MonoBehaviour
{
	public enum Tool
	{
		TrackBody,
		TrackWheels,
		TrackLights,
		TrackExhaust,
		Eixt
	}
	
	public GameObject G_TrackBody;
	public GameObject G_TrackWheels;
	public GameObject G_TrackLights;
	public GameObject G_TrackExhaust;

	public GameObject G_ConveyorBG;

	[HideInInspector]
	public int		MenusIndex;
	public Tool 	tools;
	public bool		isMove;
	[HideInInspector]
	public bool		isMoving;			

	/// <summary>
	/// X gaps between neighbouring stations, measured once in Init and reused to place each
	/// incoming station after the current one.
	/// </summary>
	private float F_Wheels;
	private float F_Lights;
	private float F_Exhaust;
	private float F_TempTime;

	private GameObject _TempGo;

	#region 

	void Start ()
	{
		Init ();
	}

	void Init()
	{
		isMove = true;

		// Body at x 0 and wheels at x 12 give F_Wheels = 12.
		F_Wheels = G_TrackWheels.transform.position.x - G_TrackBody.transform.position.x;
		F_Lights = G_TrackLights.transform.position.x - G_TrackWheels.transform.position.x;
		F_Exhaust = G_TrackExhaust.transform.position.x - G_TrackLights.transform.position.x;

		// The gaps are measured before these anchors are destroyed, so they reflect the anchored
		// layout. Removing the anchors means only the tweens move the stations from then on.
		foreach (UIAnchor item in this.GetComponentsInChildren<UIAnchor>()) {
			Destroy (item);
		}
	}
	#endregion

	void Update ()
	{
		MoveMenus ();
	}

	void MoveMenus ()
	{
		switch (tools) {

		case Tool.TrackBody:
			// isMove is a one-shot latch. Each case runs once and clears it, so Update does
			// nothing until a caller sets it again.
			if (isMove) {

				HideCollider ();

				F_TempTime = 2.0f;
				
				isMoving = true;
				AudioSource v_audiosource = App.MgrAudio.MultPlay ("factory_conveyor1", 1f, 1f);
				// Starts the clip 1.8 s in. The exhaust and exit steps start at 0.5 s, and the
				// wheel and light steps play it from the start.
				v_audiosource.time =1.8f;

				// During the slide the background hangs from this object, so it tweens on its own
				// instead of riding along with a station. ShowHide reparents it when the slide
				// ends.
				G_ConveyorBG.transform.parent = transform;

				TweenPosition.Begin (G_TrackBody, F_TempTime, new Vector3 (0, 0, 0)).ignoreTimeScale = false;

				// The background's local x drops by the body's local x, so both travel the same
				// distance over the same 2 s.
				TweenPosition.Begin (G_ConveyorBG, F_TempTime, new Vector3 (G_ConveyorBG.transform.localPosition.x - G_TrackBody.transform.localPosition.x, 0, 0), false).ignoreTimeScale = false;


				StartCoroutine (ShowHide ());

				isMove = false;
			}
			break;
			
		case Tool.TrackWheels:
			if (isMove) {

				HideCollider ();

				isMoving = true;

				G_TrackWheels.SetActive (true);

				F_TempTime = 3.5f;

				App.MgrAudio.MultPlay ("factory_conveyor1", 1f, 1f);
				G_ConveyorBG.transform.parent = transform;

				// Restores the original gap from wherever the body now is, in world space.
				G_TrackWheels.transform.position = new Vector3 (G_TrackBody.transform.position.x + F_Wheels, 0, 0);

				// World-space targets: with the body at x 0 and the wheels at 12, the body goes to
				// -12 while the wheels arrive at 0.
				TweenPosition.Begin (G_TrackBody, F_TempTime, new Vector3 (G_TrackBody.transform.position.x - G_TrackWheels.transform.position.x, 0, 0), true).ignoreTimeScale = false;
				TweenPosition.Begin (G_TrackWheels, F_TempTime, new Vector3 (0, 0, 0), true).ignoreTimeScale = false;

				TweenPosition.Begin (G_ConveyorBG, F_TempTime, new Vector3 (G_ConveyorBG.transform.localPosition.x - G_TrackWheels.transform.localPosition.x, 0, 0)).ignoreTimeScale = false;
				
				G_TrackBody.GetComponent<BoxCollider2D>().enabled = false;
				// ShowHide deactivates this outgoing station once the slide finishes.
				_TempGo = G_TrackBody;
		
				StartCoroutine (ShowHide ());

				isMove = false;
			}
			break;

		case Tool.TrackLights:
			if (isMove) {

				HideCollider ();

				isMoving = true;

				G_TrackLights.SetActive (true);
				
				F_TempTime = 3.5f;
				
				App.MgrAudio.MultPlay ("factory_conveyor1", 1f, 1f);

				G_ConveyorBG.transform.parent = transform;
				
				G_TrackLights.transform.position = new Vector3 (G_TrackWheels.transform.position.x + F_Lights, 0, 0);

				TweenPosition.Begin (G_TrackWheels, F_TempTime, new Vector3 (G_TrackWheels.transform.position.x - G_TrackLights.transform.position.x, 0, 0), true).ignoreTimeScale = false;
				TweenPosition.Begin (G_TrackLights, F_TempTime, new Vector3 (0, 0, 0), true).ignoreTimeScale = false;
				
				TweenPosition.Begin (G_ConveyorBG, F_TempTime, new Vector3 (G_ConveyorBG.transform.localPosition.x - G_TrackLights.transform.localPosition.x, 0, 0), false).ignoreTimeScale = false;
				
				G_TrackWheels.GetComponent<BoxCollider2D>().enabled = false;
				_TempGo = G_TrackWheels;
				
				StartCoroutine (ShowHide ());
				isMove = false;
			}
			break;
			
		case Tool.TrackExhaust:
			if (isMove) {

				HideCollider ();

				isMoving = true;

				G_TrackExhaust.SetActive (true);

				
				F_TempTime = 3.0f;
				AudioSource v_audiosource = App.MgrAudio.MultPlay ("factory_conveyor1", 1f, 1f);
				v_audiosource.time = 0.5f;
				
				G_ConveyorBG.transform.parent = transform;
				
				G_TrackExhaust.transform.position = new Vector3 (G_TrackLights.transform.position.x + F_Exhaust, 0, 0);

				TweenPosition.Begin (G_TrackLights, F_TempTime, new Vector3 (G_TrackLights.transform.position.x - G_TrackExhaust.transform.position.x, 0, 0), true).ignoreTimeScale = false;
				TweenPosition.Begin (G_TrackExhaust, F_TempTime, new Vector3 (0, 0, 0), true).ignoreTimeScale = false;
				
				TweenPosition.Begin (G_ConveyorBG, F_TempTime, new Vector3 (G_ConveyorBG.transform.localPosition.x - G_TrackExhaust.transform.localPosition.x, 0, 0)).ignoreTimeScale = false;
				
				G_TrackLights.GetComponent<BoxCollider2D>().enabled = false;
				_TempGo = G_TrackLights;
				
				StartCoroutine (ShowHide ());
				isMove = false;
			}
			break;
			
		case Tool.Eixt:
			if (isMove) {

				HideCollider ();

				isMoving = true;
				F_TempTime = 3f;

				AudioSource v_audiosource = App.MgrAudio.MultPlay ("factory_conveyor1", 1f, 1f);
				v_audiosource.time = 0.5f;

				G_ConveyorBG.transform.parent = transform;

				// No station comes in here. The exhaust goes to world x -25 and the background
				// moves 25 units left. The Eixt cleanup skips ShowCollider, so every collider
				// stays off.
				TweenPosition.Begin (G_TrackExhaust, F_TempTime, new Vector3 (-25, 0, 0), true).ignoreTimeScale = false;
				
				TweenPosition.Begin (G_ConveyorBG, F_TempTime, new Vector3 (G_ConveyorBG.transform.localPosition.x - 25, 0, 0)).ignoreTimeScale = false;
				
				StartCoroutine (ShowHide ());
				isMove = false;
			}
			break;
		}
	}

	public void HideCollider()
	{
		G_TrackBody.GetComponent<BoxCollider2D> ().enabled = false;
		G_TrackLights.GetComponent<BoxCollider2D> ().enabled = false;
		G_TrackExhaust.GetComponent<BoxCollider2D> ().enabled = false;
		G_TrackWheels.GetComponent<BoxCollider2D> ().enabled = false;
	}

	public void ShowCollider()
	{
		G_TrackBody.GetComponent<BoxCollider2D> ().enabled = true;
		G_TrackLights.GetComponent<BoxCollider2D> ().enabled = true;
		G_TrackExhaust.GetComponent<BoxCollider2D> ().enabled = true;
		G_TrackWheels.GetComponent<BoxCollider2D> ().enabled = true;
	}

	/// <summary>
	/// tools is read only after the wait, so changing it mid-slide changes which cleanup runs.
	/// </summary>
	IEnumerator ShowHide ()
	{
		yield return new WaitForSeconds (F_TempTime);
		
		isMoving = false;
		switch (tools) {
			
		case Tool.TrackBody:
			
			ShowCollider();
			// Every cleanup branch clears this shared static flag after its slide.
			InstallationEvent._isInstance = false;
			G_ConveyorBG.transform.parent = G_TrackBody.transform;
			break;
			
		case Tool.TrackWheels:
			
			ShowCollider();
			InstallationEvent._isInstance = false;
			_TempGo.SetActive (false);

			G_ConveyorBG.transform.parent = G_TrackWheels.transform;
			break;

		case Tool.TrackLights:
			
			ShowCollider();
			InstallationEvent._isInstance = false;
			_TempGo.SetActive (false);

			G_ConveyorBG.transform.parent = G_TrackLights.transform;
			break;
			
		case Tool.TrackExhaust:
			
			ShowCollider();
			InstallationEvent._isInstance = false;
			_TempGo.SetActive (false);

			G_ConveyorBG.transform.parent = G_TrackExhaust.transform;
			break;
			
		case Tool.Eixt:

			InstallationEvent._isInstance = false;

			G_ConveyorBG.transform.parent = this.transform;
			break;
			
		}
		
	}
}
