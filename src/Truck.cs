/*
 * Drives a 2D truck from touch input and animates its driver, exhaust and engine sound. A touch on
 * the right or left half of the screen sets _TruckState. FixedUpdate turns that state into an
 * eased speed written to each wheel's Rigidbody2D, Update plays driver animations and voice clips
 * from _PlayerState, and LateUpdate retunes the exhaust particle systems from state, speed and
 * _TruckAudio. m_CurrentSpeed, m_MaxSpeed and the m_IsLeft/m_IsRight direction flags are shared by
 * these loops, so a value one writes is read by the next. Engine sound changes go through
 * TruckAudioSwith, whose coroutines later set _TruckAudio back to Engine_Drving.
 */
using UnityEngine;
using System.Collections;

public class Truck : MonoBehaviour {

	#region Truck State

	public enum TruckState{			//車子的移動狀態列舉
		Forward = 0,			//向前
		Back = 1,				//向後
		Brakehand = 2,			//手煞車
		Intra = 3,				//怠速
	}

    /// <summary>
    /// Only PlayerController lets OnFingerDown and OnFingerUp change the truck; with any other
    /// value touches are ignored.
    /// </summary>
    public enum ControllerState
    {
        Defult              = 0,
        SystemController    = 1,    //系統控制
        PlayerController    = 2,    //玩家控制
        NoneController      = 3
    }
    public ControllerState _ControllerState;

	/// <summary>
	/// PlayerStateController reads this every frame; Happy, Sad and Nervous are one-shot requests
	/// that it turns back into Idle after a single pass.
	/// </summary>
	public enum PlayerState
	{
		Idle	= 0,
		Happy	= 1,
		Sad		= 2,
		Nervous	= 3,
		Driving	= 4
	}
	[HideInInspector]
	public PlayerState _PlayerState;

	/// <summary>
	/// Selects which branch of Smoke runs; each branch indexes a fixed number of child systems
	/// under _Smoke: Red and Green use one, Orange two, Yellow three, Blue at least two.
	/// </summary>
	public enum SmokeType{			//排氣特效的顏色種類
		Red		= 0,
		Yellow	= 1,
		Blue	= 2,
		Green	= 3,
		Orange	= 4
	}
	[HideInInspector]
	public SmokeType _SmokeType;

	/// <summary>
	/// Engine sound phase; Smoke reads it to switch emission on or off, and TruckDrving's Intra
	/// case keeps a closed engine silent.
	/// </summary>
	public enum TruckAudio{			//引擎聲
		Engine_Start		= 0,	//啟動
		Engine_Drving		= 1,	//行駛
		Engine_Brakehand	= 2,	//煞車
		Engine_Close		= 3,	//關閉
	}
	[HideInInspector]
	public TruckAudio 	_TruckAudio 	= TruckAudio.Engine_Close;
	[HideInInspector]
	public TruckState	_TruckState 	= TruckState.Intra;
	[HideInInspector]
	public bool			_BrakeHand 		= true;
	
	#endregion

	#region Special Control

	/// <summary>
	/// When set, the upward push OnFingerDown gives _Joint on a handbrake is 4000 instead of 8000.
	/// </summary>
	public bool _IsChangeForce;

	#endregion

	#region Truck

	public GameObject 		_TruckBody;
	public GameObject 		_Trailer;
	public GameObject 		_Joint;
	public GameObject		_Dust;
	public GameObject 		_LeftLoadingPoint;
	public GameObject 		_CenterLoadingPoint;
	public GameObject 		_RightLoadingPoint;

	public SpriteRenderer 	_Lights;
	public SpriteRenderer 	_Exhaust;
	
	public Animator			_PlayerAnimator;
	
	public GameObject[] 	_Wheels;

	/// <summary>
	/// Set to 11 by a right-half touch and to 8 by a left-half reverse touch; TruckDrving sets it
	/// to 0 while braking, and it stays 0 until the next such touch.
	/// </summary>
	private float 			m_MaxSpeed 		= 11;		//怠速以外的速度上限
	public float _MaxSpeed {
		get{ return this.m_MaxSpeed; }
		set{ this.m_MaxSpeed = value; }
	}

	/// <summary>
	/// Signed horizontal speed, positive forward and negative in reverse; written in FixedUpdate
	/// and read by Smoke, the engine volume and the brake test.
	/// </summary>
	private float 			m_CurrentSpeed;				//汽車當前速度
	public float _CurrentSpeed {
		get{ return this.m_CurrentSpeed; }
		set{ this.m_CurrentSpeed = value; }
	}

	private bool 			m_Switch 		= true;
	public bool _Switch {
		get{ return this.m_Switch; }
		set{ this.m_Switch = value; }
	}

	/// <summary>
	/// Local positions of body and trailer, captured once in Start and exposed read-only.
	/// </summary>
	private Vector3 		m_TruckPos;
	public Vector3 _TruckPos {
		get{ return this.m_TruckPos; }
	}
	private Vector3 		m_TrailerPos;
	public Vector3 _TrailerPos {
		get{ return this.m_TrailerPos; }
	}

	/// <summary>
	/// Idle animation timer; the Forward and Back cases of TruckDrving zero it every fixed step, so
	/// it only grows while the truck is not being driven.
	/// </summary>
	private float 			m_TempTime;

	private float 			m_TruckAudioValume;

	/// <summary>
	/// Seconds of idling before the next idle animation; starts at 5 and is redrawn after each
	/// pick.
	/// </summary>
	private float 			m_AnimationTime 	= 5f;

	/// <summary>
	/// Base acceleration per second: Back uses it as is, Forward doubles it and Brakehand
	/// multiplies it by ten.
	/// </summary>
	private float 			m_Speed 		= 3f;

	/// <summary>
	/// Direction of the last drive: TruckDrving sets m_IsRight for Forward and m_IsLeft for Back,
	/// and OnFingerDown brakes only while m_IsRight is set.
	/// </summary>
	private bool 			m_IsLeft;

	private bool 			m_IsRight;

	#endregion

	#region Smoke

	public GameObject[] 			_Wheels_Smokes;
	public GameObject[] 			_Smokes;
	[HideInInspector]
	public GameObject 				_Smoke;

	/// <summary>
	/// Filled in Start from _Smoke's children, one entry per child in child order; Smoke indexes
	/// these directly.
	/// </summary>
	private ParticleSystem[] 		m_SmokePS;
	private SpriteRenderer[] 		m_SmokeSprites;

	#endregion

	/// <summary>
	/// The smoke caches are built only if _Smoke is already assigned when Start runs.
	/// </summary>
	void Start(){
		InitData();
		m_TrailerPos = this._Trailer.transform.localPosition;
		m_TruckPos = this._TruckBody.transform.localPosition;

		if(this._Smoke != null) {
			m_SmokePS 		= new ParticleSystem	[this._Smoke.transform.childCount];
			m_SmokeSprites 	= new SpriteRenderer 	[this._Smoke.transform.childCount];
			for(int i = 0; i < this._Smoke.transform.childCount; i ++)	{
				m_SmokePS 		[i] = this._Smoke.transform.GetChild(i).GetComponent<ParticleSystem> 	();
				m_SmokeSprites 	[i] = this._Smoke.transform.GetChild(i).GetComponent<SpriteRenderer> 	();
				// Every smoke child sprite is drawn at sorting order 90.
				m_SmokeSprites 	[i].sortingOrder = 90;
			}
		}
	}

	/// <summary>
	/// Zeroes the food and fruit counters and empties both lists on App.MgrData each time a truck
	/// starts.
	/// </summary>
	private void InitData() {
        App.MgrData.FoodNum  = 0;
        App.MgrData.FruitNum = 0;
        App.MgrData.FoodsList.Clear();
        App.MgrData.FruitsList.Clear();
	}

	/// <summary>
	/// Maps a touch to a drive command; it only sets state and m_MaxSpeed, and TruckDrving applies
	/// them on the next fixed step.
	/// </summary>
	public void OnFingerDown (FingerDownEvent e){		//當玩家手指碰觸時候
		if((_ControllerState == ControllerState.PlayerController)) {

			// Any touch under player control makes the body non-kinematic so physics can move it.
			this._TruckBody.GetComponent<Rigidbody2D>().isKinematic = false;

			Vector2 p = e.Position;
			// Screen.width / 2 is integer division, so at width 1024 the split is 512; a touch
			// exactly on the split, at x <= 0 or at x >= width falls through to Intra.
			if((p.x > Screen.width / 2) && (p.x < Screen.width)) {							//當接觸點落在右側
					m_MaxSpeed 		= 11;
					this._TruckState 	= TruckState.Forward;
					this._PlayerState	= PlayerState.Driving;
			}else if((p.x < Screen.width / 2) && (p.x > 0)) {								//當接觸點落在左側
				// Handbrake only when the last drive was forward and the speed's magnitude exceeds
				// 4: at speed 6 after driving right this brakes, at speed 3 the touch reverses
				// instead.
				if(m_IsRight && ((m_CurrentSpeed > 4) || (m_CurrentSpeed < -4))) {			//如果正在往前走而且當前速度絕對值>4
					this._TruckState 	= TruckState.Brakehand;
					TruckAudioSwith(TruckAudio.Engine_Brakehand);
					m_IsLeft 		= true;
					m_IsRight 		= false;
					if(this._IsChangeForce) {
						// Pushes the joint up once per braking touch; the strength depends on
						// _IsChangeForce.
						this._Joint.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 4000);
					}else {
						this._Joint.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 8000);
					}

				}else {													//正常後退前進

				m_MaxSpeed 		= 8;		//倒車時速度系數小於前進
				this._TruckState 	= TruckState.Back;
					this._PlayerState	= PlayerState.Driving;
				}
			}else {
				this._TruckState	= TruckState.Intra;
			}
		}
	}

	public void OnFingerUp (FingerUpEvent e){			//當玩家手指移開時候
		if((_ControllerState == ControllerState.PlayerController)) {
			// Lifting a finger returns driver and truck to idle; the truck then coasts in
			// TruckDrving's Intra case.
			this._PlayerState	= PlayerState.Idle;
			this._TruckState 	= TruckState.Intra;
		}
	}

	/// <summary>
	/// Movement runs at physics rate so wheel velocities are set in step with Rigidbody2D.
	/// </summary>
	void FixedUpdate(){
		TruckDrving();
	}

	void Update(){

		PlayerStateController();

	}

	/// <summary>
	/// Runs after this frame's Update and FixedUpdate, so the exhaust reflects the state set there.
	/// </summary>
	void LateUpdate(){
		if(_Smoke != null) {
			Smoke();
		}
	}

	/// <summary>
	/// Retunes exhaust start speed, lifetime and emission rate every frame. Within each colour the
	/// Engine_Start and Engine_Close checks run first, then at most one state branch; the Intra
	/// branch is skipped while the engine is starting so the start values stay.
	/// </summary>
	void Smoke(){
		if(_SmokeType == SmokeType.Red) {		//紅色系
			if(_TruckAudio == TruckAudio.Engine_Start) {
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = true;
				}
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[0].startLifetime	= 1;
				m_SmokePS[0].emissionRate	= 8f;
			}

			// In Red, closing the engine disables only system 0.
			if(this._TruckAudio == TruckAudio.Engine_Close) {	//如果引擎聲==關, 使特效消失
				m_SmokePS[0].enableEmission = false;
			}
			if(_TruckState == TruckState.Intra && _TruckAudio != TruckAudio.Engine_Start) {		//如果引擎聲==開 && 怠速
				m_SmokePS[0].startSpeed 	= 2;
				m_SmokePS[0].startLifetime	= 1.5f;
				m_SmokePS[0].emissionRate	= 2f;
			
			}else if((_TruckState == TruckState.Back || _TruckState == TruckState.Forward) && FingerGestures.Touches.Count == 1) { //前進/後退

				// Red while driving, only with exactly one touch: at 5.5 of 11, start speed is 2 -
				// 1 = 1 and rate 2 + 5 = 7; at full speed 0 and 12.
				m_SmokePS[0].startSpeed 	= 2 - (Mathf.Abs(m_CurrentSpeed) * (2 / m_MaxSpeed));
				m_SmokePS[0].startLifetime	= 0.5f;
				m_SmokePS[0].emissionRate	= 2f + (Mathf.Abs(m_CurrentSpeed) * (10 / m_MaxSpeed));

			}else if(_TruckState == TruckState.Brakehand) {											//煞車
				m_SmokePS[0].startSpeed 	= 1f;
				m_SmokePS[0].startLifetime	= 1f;
				m_SmokePS[0].emissionRate	= 8f;
			
			}

		}else if(_SmokeType == SmokeType.Yellow) {
			if(_TruckAudio == TruckAudio.Engine_Start) {
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = true;
				}
				m_SmokePS[0].startSpeed 	= 4;
				m_SmokePS[0].emissionRate	= 8;
				m_SmokePS[1].startSpeed 	= 2;
				m_SmokePS[1].emissionRate	= 45;

				m_SmokePS[2].startSpeed 	= 4;
				m_SmokePS[2].emissionRate	= 60;
			}
			
			if(this._TruckAudio == TruckAudio.Engine_Close) {	//如果引擎聲==關, 使特效消失
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = false;
				}
			}
			
			if(_TruckState == TruckState.Intra && _TruckAudio != TruckAudio.Engine_Start) {		//如果引擎聲==開 && 怠速
				m_SmokePS[0].startSpeed 	= 2;
				m_SmokePS[0].emissionRate	= 5;
				
				m_SmokePS[1].startSpeed 	= 1;
				m_SmokePS[1].emissionRate	= 30;

				m_SmokePS[2].startSpeed 	= 2;
				m_SmokePS[2].emissionRate	= 30;

			}else if(_TruckState == TruckState.Back || _TruckState == TruckState.Forward) { //前進/後退

				// Yellow: the sign of start speed follows direction, so plumes reverse, and zero
				// speed takes the negative branch. At full forward speed 11: system 0 speed 4 rate
				// 8, system 1 speed 2 rate 45, system 2 speed 4 rate 50.
				if(m_CurrentSpeed > 0) {
					m_SmokePS[0].startSpeed 	= 2 + (Mathf.Abs(m_CurrentSpeed) * (2f / m_MaxSpeed));
					m_SmokePS[0].emissionRate	= 5 + (Mathf.Abs(m_CurrentSpeed) * (3f / m_MaxSpeed));
					
					m_SmokePS[1].startSpeed 	= 1 + (Mathf.Abs(m_CurrentSpeed) * (1f / m_MaxSpeed));
					m_SmokePS[1].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (15f / m_MaxSpeed));
					
					m_SmokePS[2].startSpeed 	= 2 + (Mathf.Abs(m_CurrentSpeed) * (2f / m_MaxSpeed));
					m_SmokePS[2].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (20 / m_MaxSpeed));
				}else {
					m_SmokePS[0].startSpeed 	= -2 - (Mathf.Abs(m_CurrentSpeed) * (2f / m_MaxSpeed));
					m_SmokePS[0].emissionRate	= 5 + (Mathf.Abs(m_CurrentSpeed) * (3f / m_MaxSpeed));
					
					m_SmokePS[1].startSpeed 	= -1 - (Mathf.Abs(m_CurrentSpeed) * (1f / m_MaxSpeed));
					m_SmokePS[1].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (15f / m_MaxSpeed));
					
					m_SmokePS[2].startSpeed 	= -2 - (Mathf.Abs(m_CurrentSpeed) * (2f / m_MaxSpeed));
					m_SmokePS[2].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (20 / m_MaxSpeed));
				}
			}else if(_TruckState == TruckState.Brakehand) {											//煞車
				m_SmokePS[0].startSpeed 	= 2;
				m_SmokePS[0].emissionRate	= 5;
				
				m_SmokePS[1].startSpeed 	= 1;
				m_SmokePS[1].emissionRate	= 30;
				
				m_SmokePS[2].startSpeed 	= 2;
				m_SmokePS[2].emissionRate	= 30;
				
			}
			
		}else if(_SmokeType == SmokeType.Blue) {
			if(_TruckAudio == TruckAudio.Engine_Start) {
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = true;
					m_SmokePS[i].startLifetime	= 1;
					m_SmokePS[i].startSpeed 	= 5;
					m_SmokePS[i].emissionRate	= 6;
				}
			}

			if(this._TruckAudio == TruckAudio.Engine_Close) {	//如果引擎聲==關
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = false;
				}
			}
			if(_TruckState == TruckState.Intra && _TruckAudio != TruckAudio.Engine_Start) {		//如果引擎聲==開 && 怠速
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].startLifetime	= 1.3f;
					m_SmokePS[i].emissionRate	= 3f;
				}
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[1].startSpeed 	= 2.7f;
			
			}else if(_TruckState == TruckState.Back || _TruckState == TruckState.Forward) { //前進/後退

				// Blue: every child gets the same curve; at full speed lifetime 0.5, start speed
				// 0, rate 15.
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].startLifetime	= 1.3f - (Mathf.Abs(m_CurrentSpeed) * (0.8f / m_MaxSpeed));
					m_SmokePS[i].startSpeed 	= 3 - (Mathf.Abs(m_CurrentSpeed) * (3 / m_MaxSpeed));
					m_SmokePS[i].emissionRate	= 3 + (Mathf.Abs(m_CurrentSpeed) * (12 / m_MaxSpeed));
				}

			}else if(_TruckState == TruckState.Brakehand) {											//煞車
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].startLifetime	= 1f;
					m_SmokePS[i].startSpeed 	= 5f;
					m_SmokePS[i].emissionRate	= 6f;
				}
				
			}
			
		}else if(_SmokeType == SmokeType.Green) {
			if(_TruckAudio == TruckAudio.Engine_Start) {
				m_SmokePS[0].enableEmission = true;
				m_SmokePS[0].startLifetime	= 1.5f;
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[0].emissionRate	= 5;
			}
			
			if(this._TruckAudio == TruckAudio.Engine_Close) {	//如果引擎聲==關, 使特效消失
				m_SmokePS[0].enableEmission = false;
			}
			if(_TruckState == TruckState.Intra && _TruckAudio != TruckAudio.Engine_Start) {		//如果引擎聲==開 && 怠速
				m_SmokePS[0].startLifetime	= 1.5f;
				m_SmokePS[0].startSpeed 	= 2;
				m_SmokePS[0].emissionRate	= 2f;
				
			}else if(_TruckState == TruckState.Back || _TruckState == TruckState.Forward) { //前進/後退
				
				// Green: at full speed lifetime 0.5, start speed 0, rate 10.
				m_SmokePS[0].startLifetime	= 1.5f - (Mathf.Abs(m_CurrentSpeed) * (1 / m_MaxSpeed));
				m_SmokePS[0].startSpeed 	= 2 - (Mathf.Abs(m_CurrentSpeed) * (2 / m_MaxSpeed));
				m_SmokePS[0].emissionRate	= 2 + (Mathf.Abs(m_CurrentSpeed) * (8 / m_MaxSpeed));
				
			}else if(_TruckState == TruckState.Brakehand) {											//煞車
				m_SmokePS[0].startLifetime	= 1.5f;
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[0].emissionRate	= 5;
				
			}
		}else if(_SmokeType == SmokeType.Orange) {
			if(_TruckAudio == TruckAudio.Engine_Start) {
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = true;
				}
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[0].emissionRate	= 40;
				m_SmokePS[1].startSpeed 	= 1.5f;
				m_SmokePS[1].emissionRate	= 35;
			}
			
			if(this._TruckAudio == TruckAudio.Engine_Close) {	//如果引擎聲==關, 使特效消失
				for(int i = 0; i < m_SmokePS.Length; i ++)	{
					m_SmokePS[i].enableEmission = false;
				}
			}

			if(_TruckState == TruckState.Intra && _TruckAudio != TruckAudio.Engine_Start) {		//如果引擎聲==開 且怠速
				m_SmokePS[0].startSpeed 	= 2;
				m_SmokePS[0].emissionRate	= 30;

				m_SmokePS[1].startSpeed 	= 1;
				m_SmokePS[1].emissionRate	= 30;
				
			}else if(_TruckState == TruckState.Back || _TruckState == TruckState.Forward) { //前進/後退
				
				// Orange follows Yellow with two systems; at full forward speed system 0 gets
				// speed 4 rate 50 and system 1 speed 2 rate 40.
				if(m_CurrentSpeed > 0) {
					m_SmokePS[0].startSpeed 	= 2 + (Mathf.Abs(m_CurrentSpeed) * (2 / m_MaxSpeed));
					m_SmokePS[0].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (20 / m_MaxSpeed));

					m_SmokePS[1].startSpeed 	= 1 + (Mathf.Abs(m_CurrentSpeed) * (1 / m_MaxSpeed));
					m_SmokePS[1].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (10 / m_MaxSpeed));
				}else {
					m_SmokePS[0].startSpeed 	= -2 - (Mathf.Abs(m_CurrentSpeed) * (2 / m_MaxSpeed));
					m_SmokePS[0].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (20 / m_MaxSpeed));
					
					m_SmokePS[1].startSpeed 	= -1 - (Mathf.Abs(m_CurrentSpeed) * (1 / m_MaxSpeed));
					m_SmokePS[1].emissionRate	= 30 + (Mathf.Abs(m_CurrentSpeed) * (10 / m_MaxSpeed));
				}
			}else if(_TruckState == TruckState.Brakehand) {											//煞車
				m_SmokePS[0].startSpeed 	= 3;
				m_SmokePS[0].emissionRate	= 40;
				
				m_SmokePS[1].startSpeed 	= 1.5f;
				m_SmokePS[1].emissionRate	= 35;
				
			}
			
		}

	}

	/// <summary>
	/// Eases m_CurrentSpeed toward a target with MoveTowards. In Forward and Back it writes that
	/// speed as each wheel's horizontal velocity, keeping the vertical part, and spins the wheel
	/// sprite.
	/// </summary>
	void TruckDrving(){		//FixedUpdate移動狀態監聽
		switch(this._TruckState) {
		case TruckState.Back:
			TruckAudioSwith(TruckAudio.Engine_Drving);
			m_TempTime 		=  0f;
			m_IsLeft 		= true;
			m_IsRight 		= false;
			// Reverse eases toward -m_MaxSpeed at m_Speed per second: 0.06 per step at a 0.02 s
			// step, about 2.7 s from 0 to -8.
			m_CurrentSpeed	= Mathf.MoveTowards(m_CurrentSpeed, -m_MaxSpeed, Time.fixedDeltaTime * m_Speed);
			for(int i = 0; i < this._Wheels.Length; i ++) {
				// Low drag lets the written velocity carry; the Brakehand and Intra cases
				// overwrite these values.
				this._Wheels[i].GetComponent<Rigidbody2D>().drag 		= 0;
				this._Wheels[i].GetComponent<Rigidbody2D>().angularDrag = .05f;
				this._Wheels[i].GetComponent<Rigidbody2D>().velocity 	= new Vector2(m_CurrentSpeed, this._Wheels[i].GetComponent<Rigidbody2D>().velocity.y);
				// Visual spin only: rotates about the wheel's own position by -speed degrees per
				// step, so forward motion turns clockwise.
				this._Wheels[i].transform.RotateAround(this._Wheels[i].transform.position, Vector3.forward, (-m_CurrentSpeed));
			}
			break;
		case TruckState.Forward:
			TruckAudioSwith(TruckAudio.Engine_Drving);
			m_TempTime 		=  0f;
			m_IsRight 		= true;
			m_IsLeft 		= false;
			// Forward eases at twice the reverse rate: 0.12 per step at 0.02 s, about 1.8 s from 0
			// to 11.
			m_CurrentSpeed 	= Mathf.MoveTowards(m_CurrentSpeed, m_MaxSpeed, Time.fixedDeltaTime * m_Speed * 2);
			for(int i = 0; i < this._Wheels.Length; i ++)	{
				this._Wheels[i].GetComponent<Rigidbody2D>().drag 		= 0;
				this._Wheels[i].GetComponent<Rigidbody2D>().angularDrag = .05f;
				this._Wheels[i].GetComponent<Rigidbody2D>().velocity 	= new Vector2(m_CurrentSpeed, this._Wheels[i].GetComponent<Rigidbody2D>().velocity.y);
				this._Wheels[i].transform.RotateAround(this._Wheels[i].transform.position, Vector3.forward, (-m_CurrentSpeed));
			}
			break;
		case TruckState.Brakehand:
			// Braking targets zero at ten times the base rate, 0.3 per step at 0.02 s, so 6
			// reaches 0 in 20 steps. The speed is not written to the wheels here; high drag and
			// angular drag slow their bodies instead.
			m_MaxSpeed 		=  0;
			m_CurrentSpeed 	= Mathf.MoveTowards(m_CurrentSpeed, m_MaxSpeed, Time.fixedDeltaTime * m_Speed * 10);
			for(int i = 0; i < this._Wheels.Length; i ++) {
				this._Wheels[i].GetComponent<Rigidbody2D>().drag 		= 3;
				this._Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 100;
			}
			BrakehandSmoke();
			break;
		case TruckState.Intra:
			if(_TruckAudio != TruckAudio.Engine_Close) {	// a closed engine stays silent
				TruckAudioSwith(TruckAudio.Engine_Drving);
			}
			// The driver is set to Idle on every idle step.
			this._PlayerState = PlayerState.Idle;

			// The eased value is then replaced inside the loop by each wheel's velocity.x, so
			// afterwards it holds the last wheel's physical speed and wheels spin at their real
			// rate.
			m_CurrentSpeed = Mathf.MoveTowards(m_CurrentSpeed, 0, Time.fixedDeltaTime * m_Speed);
			for(int i = 0; i < this._Wheels.Length; i ++) {

				this._Wheels[i].GetComponent<Rigidbody2D>().drag 		= .05f;
				// Low linear drag with high angular drag lets the truck coast.
				this._Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 10;
				m_CurrentSpeed 											= this._Wheels[i].GetComponent<Rigidbody2D>().velocity.x;
				this._Wheels[i].transform.RotateAround(this._Wheels[i].transform.position, Vector3.forward, (-m_CurrentSpeed));

			}
			break;
		}
	}

	void BrakehandSmoke(){
	}

	void PlayerStateController(){	//玩家狀態判斷

		switch(this._PlayerState) {
		case PlayerState.Idle:
			// When idle time passes the interval, pick idle (next interval 6–8 s) or sleep (9–11
			// s); integer Random.Range excludes its maximum.
			if(m_TempTime > m_AnimationTime) {
				int _idleMotion = Random.Range(0, 2);
				if(_idleMotion == 0) {
					m_AnimationTime = Random.Range(6, 9);
					// If layer 0 is not in the Defult state, return without resetting m_TempTime;
					// the new interval is kept and the check repeats next frame.
					if(!this._PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Defult")) {
						return;
					}
					this._PlayerAnimator.Play("Player_Idle");
				}else if(_idleMotion == 1) {
					m_AnimationTime = Random.Range(9, 12);
					if(!this._PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Defult")) {
						return;
					}
					this._PlayerAnimator.Play("Player_Sleep");
					StartCoroutine(IE_DragonSnoring());
				}
				m_TempTime = 0;
			}else {
				m_TempTime += Time.deltaTime;
			}
			break;
		case PlayerState.Driving:
			// Replayed every frame while Driving, and any snoring is cut.
			this._PlayerAnimator.Play("Player_Driving");
			App.MgrAudio.Stop("snoring_kids_loop");
			break;
		case PlayerState.Nervous:
			// Single pass: pick one of two clips, fall back to Idle and play a voice line, so each
			// request plays once.
			int _nervousMotion = Random.Range(0, 2);
			if(_nervousMotion == 0) {
				this._PlayerAnimator.Play("Player_Nervous01");
				this._PlayerState = PlayerState.Idle;
			}else if(_nervousMotion == 1) {
				this._PlayerAnimator.Play("Player_Nervous02");
				this._PlayerState = PlayerState.Idle;
			}
			DragonNervous();
			break;
		case PlayerState.Happy:
			int _happyMotion = Random.Range(0, 2);
			if(_happyMotion == 0) {
				this._PlayerAnimator.Play("Player_Happy01");
				this._PlayerState = PlayerState.Idle;
			}else if(_happyMotion == 1) {
				this._PlayerAnimator.Play("Player_Happy02");
				this._PlayerState = PlayerState.Idle;
			}

			DragonHappy();
			break;
		case PlayerState.Sad:
			int _sadMotion = Random.Range(0, 2);
			if(_sadMotion == 0) {
				this._PlayerAnimator.Play("Player_Sad");
				this._PlayerState = PlayerState.Idle;
			}else if(_sadMotion == 1) {
				this._PlayerAnimator.Play("Player_Angry");
				this._PlayerState = PlayerState.Idle;
			}
			DragonSad();
			break;

		}
	}

	void DragonHappy(){
		// Range(0, 8) yields 0–7, one of eight clips with equal chance.
		int _sounds = Random.Range(0, 8);
		if(_sounds == 0) {
			App.MgrAudio.Play("m_aha_1", false, 1f, 1f);
		}else if(_sounds == 1) {
			App.MgrAudio.Play("m_aha_2", false, 1f, 1f);
		}else if(_sounds == 2) {
			App.MgrAudio.Play("m_aha_3", false, 1f, 1f);
		}else if(_sounds == 3) {
			App.MgrAudio.Play("m_aha_4", false, 1f, 1f);
		}else if(_sounds == 4) {
			App.MgrAudio.Play("m_aha_5", false, 1f, 1f);
		}else if(_sounds == 5) {
			App.MgrAudio.Play("m_aha_6", false, 1f, 1f);
		}else if(_sounds == 6) {
			App.MgrAudio.Play("m_aha_7", false, 1f, 1f);
		}else if(_sounds == 7) {
			App.MgrAudio.Play("m_aha_8", false, 1f, 1f);
		}
	}
	
	void DragonSad(){
		int _sounds = Random.Range(0, 8);
		if(_sounds == 0) {
			App.MgrAudio.Play("m_disapoint_1", false, 1f, 1f);
		}else if(_sounds == 1) {
			App.MgrAudio.Play("m_disapoint_2", false, 1f, 1f);
		}else if(_sounds == 2) {
			App.MgrAudio.Play("m_disapoint_3", false, 1f, 1f);
		}else if(_sounds == 3) {
			App.MgrAudio.Play("m_disapoint_4", false, 1f, 1f);
		}else if(_sounds == 4) {
			App.MgrAudio.Play("m_disapoint_5", false, 1f, 1f);
		}else if(_sounds == 5) {
			App.MgrAudio.Play("m_disapoint_6", false, 1f, 1f);
		}else if(_sounds == 6) {
			App.MgrAudio.Play("m_disapoint_7", false, 1f, 1f);
		}else if(_sounds == 7) {
			App.MgrAudio.Play("m_disapoint_8", false, 1f, 1f);
		}
	}
	
	void DragonNervous(){
		// Range(0, 2) yields 0 or 1, one of two clips.
		int _sounds = Random.Range(0, 2);
		if(_sounds == 0) {
			App.MgrAudio.Play("a01", false, 1f, 1f);
		}else if(_sounds == 1) {
			App.MgrAudio.Play("a02", false, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Starts the snoring clip 2 s in, then after 2 s plays a02 if the driver is still idle.
	/// </summary>
	IEnumerator IE_DragonSnoring(){
		AudioSource a = App.MgrAudio.Play("snoring_kids_loop", false, 1f, 1f);
		a.time = 2.0f;
		yield return new WaitForSeconds(2.0f);
		if(this._PlayerState == PlayerState.Idle) {
			App.MgrAudio.Play("a02", false, 1f, 1f);
		}

	}

	/// <summary>
	/// Plays the sound for a requested engine phase without writing _TruckAudio; only the start and
	/// brake coroutines set it back to Engine_Drving. Drving is requested on every Forward, Back
	/// and running Intra step.
	/// </summary>
	public void TruckAudioSwith(TruckAudio _truckAudio){

		switch(_truckAudio) {
		case TruckAudio.Engine_Start:
			App.MgrAudio.Play("engine_start", false, 1f, 1f);
			StartCoroutine(IE_Engine_StartDelay());

			break;
		case TruckAudio.Engine_Drving:

			App.MgrAudio.Play("engine_loop_low", false, 1f, 1f);
			// Volume follows the speed ratio clamped to 0.4–1: 5.5 of 11 gives 0.5, and negative
			// reverse speeds give 0.4. A zero maximum after braking takes the else branch and uses
			// 0.4 instead of dividing by zero.
			if(m_MaxSpeed != 0) {
				m_TruckAudioValume = Mathf.Clamp(m_CurrentSpeed / m_MaxSpeed, 0.4f, 1f);
			}else {
				m_TruckAudioValume = 0.4f;
			}
			if(App.MgrAudio.IsPlaying("engine_loop_low")) {
				// The AudioSource returned by the looping call receives the computed volume.
				App.MgrAudio.Play("engine_loop_low", true, 1f, 1f).volume = m_TruckAudioValume;
			}
			break;
		case TruckAudio.Engine_Brakehand:	

			if(App.MgrAudio.IsPlaying("engine_loop_low")) {
				App.MgrAudio.Stop("engine_loop_low");
				App.MgrAudio.Play("digger_brakes", false, 1f, 1f);
			}else {
				App.MgrAudio.Play("digger_brakes", false, 1f, 1f);
			}
			StartCoroutine(IE_Engine_BrakesDelay());
			break;
		case TruckAudio.Engine_Close:

			App.MgrAudio.Stop("engine_loop_low");
			App.MgrAudio.Stop("engine_loop_brakes");
			App.MgrAudio.Play("engine_stop", false, 1f, 1f);
			break;
		}

	}

	/// <summary>
	/// After 0.8 s, body and trailer become non-kinematic and the engine moves on to its driving
	/// sound.
	/// </summary>
	IEnumerator IE_Engine_StartDelay(){			//引擎開啟延遲
		yield return new WaitForSeconds(0.8f);
		this._TruckBody.GetComponent<Rigidbody2D>().isKinematic = false;
		this._Trailer.GetComponent<Rigidbody2D>().isKinematic 	= false;
		this._TruckAudio = TruckAudio.Engine_Drving;
		TruckAudioSwith(this._TruckAudio);
	}


	/// <summary>
	/// Shows dust only if _BrakeHand is set, returns to the driving sound after 0.5 s, and hides
	/// the dust 0.8 s later whether or not it was shown.
	/// </summary>
	IEnumerator IE_Engine_BrakesDelay(){		//煞車聲延遲
		if(this._BrakeHand) {
			this._Dust.SetActive(true);
		}
		yield return new WaitForSeconds(0.5f);
		this._TruckAudio = TruckAudio.Engine_Drving;
		TruckAudioSwith(this._TruckAudio);
		yield return new WaitForSeconds(0.8f);
		this._Dust.SetActive(false);
	}

}
