/*
 * Turns a truck slot into an install target for one kind of part. When a part with the matching
 * tag enters the trigger, the slot sets the static _TargetPos and _isStartRecognition, and Update
 * keeps _Dis as the part's distance to that point. MenusDragStateEvent reads these on release and,
 * after tweening the part in, sets _isInstance, so Update calls InstallationTrack. Each install
 * records the part name in App.MgrData._TrackInfo and moves the menu tool on, body to wheels to
 * lights to exhaust, and the exhaust install ends the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InstallationEvent : MonoBehaviour
{
    GameObject m_InstallationGO;
    /// <summary>
    /// Distance from the last entered part to _TargetPos, written by every visible slot holding a
    /// part; MenusDragStateEvent installs only when it is under 2.
    /// </summary>
    public static float _Dis;
    /// <summary>
    /// Static, so every slot shares one value: the position of the slot most recently entered by a
    /// matching part, used as the tween target and the body spawn point.
    /// </summary>
    public static Vector3 _TargetPos;

    GameObject m_GameObject;
    GameObject m_Spart_Light;
    GameObject m_Spart_Exhaust;

    CircleCollider2D m_Collider2d;
    MenusToolsChange m_MenusToolsChange;
    CursorShowAndHide m_CursorShowAndHide;
    Animator m_LightAni;
    /// <summary>
    /// Set 0.5 s after a part is released near a slot and cleared by the install branch that
    /// consumes it; while true, menu parts hide their colliders.
    /// </summary>
    public static bool _isInstance;
    /// <summary>
    /// CarBodys, Wheels, Lights, Exhausts
    /// </summary>
	public TrackType _Type;
	/// <summary>
	/// Object whose CursorShowAndHide receives the stage events and holds the light and exhaust
	/// spark objects; every branch except the body install uses it.
	/// </summary>
	public GameObject _TrackBody;
    /// <summary>
    /// Body prefabs indexed 0 to 5 in the order of the six body names in InitTruckBody.
    /// </summary>
    public GameObject[] _Bodys;

    /// <summary>
    /// Whether to start recognition
    /// </summary>
    public static bool _isStartRecognition = false;

    void Start()
    {
        m_GameObject = gameObject;
        m_Collider2d = GetComponent<CircleCollider2D>();
        m_MenusToolsChange = GameObject.Find("Conveyor").GetComponent<MenusToolsChange>();

        // When a part leaves this trigger, recognition is turned off, so a release outside the
        // slot sends the part back instead of installing it.
        Collider2DEvent.Get(m_GameObject).Event_TriggerExit2D += (go, other) => { _isStartRecognition = false; };
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Each branch checks both the slot type and the part's tag, so a part only registers with
        // a slot of its own kind.
        if (_Type == TrackType.CarBodys && other.tag == "Track_Body")
        {
            m_InstallationGO = other.gameObject;
            // A Track_Body with a name outside these six is remembered but does not start
            // recognition or move _TargetPos.
            if (m_InstallationGO.name == "车身1" || m_InstallationGO.name == "车身2" || m_InstallationGO.name == "车身3" || m_InstallationGO.name == "车身4" || m_InstallationGO.name == "车身5" || m_InstallationGO.name == "车身6")
            {
                _TargetPos = transform.position;
                _isStartRecognition = true;
            }
        }
        if (_Type == TrackType.Wheels && other.tag == "Track_Wheel")
        {
            m_InstallationGO = other.gameObject;
            _TargetPos = transform.position;
            _isStartRecognition = true;
        }
        if (_Type == TrackType.Lights && other.tag == "Track_Light")
        {
            m_InstallationGO = other.gameObject;
            _TargetPos = transform.position;
            m_LightAni = transform.GetComponent<Animator>();
            _isStartRecognition = true;
        }
        if (_Type == TrackType.Exhausts && other.tag == "Track_Exhaust")
        {
            m_InstallationGO = other.gameObject;
            _TargetPos = transform.position;
            _isStartRecognition = true;
        }
    }





    void Update()
    {
        //只有在传送带可见的时候才开始判定
        if (GetComponent<Renderer>().isVisible && _isStartRecognition && m_InstallationGO != null)
        {
            // m_InstallationGO is set only in OnTriggerEnter2D, so a slot that no part has entered
            // skips this and the install below.
            _Dis = Vector3.Distance(m_InstallationGO.transform.position, _TargetPos);
        }

        // Every slot that a part entered runs this, but InstallationTrack acts only where _Type
        // matches the entered part's tag, and clears _isInstance. A slot that has installed its
        // part turns itself off, so it cannot take a later part's install.
        if (_isInstance && m_InstallationGO != null)
        {
            InstallationTrack(_Type);
        }
    }


    /// <summary>
    /// Runs one install; the tag check skips a part of another kind held in m_InstallationGO. Each
    /// branch clears both recognition flags, so one release installs once.
    /// </summary>
    void InstallationTrack(TrackType type)
    {
        //安装车身
        if (type == TrackType.CarBodys && m_InstallationGO.tag == "Track_Body")
        {
            m_Collider2d.enabled = false;
            // The body slot removes itself instead of taking the part's sprite; the body is shown
            // by the prefab spawned below.
            m_GameObject.SetActive(false);
            _isStartRecognition = false;
            _isInstance = false;
            // Spawns the matching body prefab at the shared _TargetPos, last set on a trigger
            // entry.
            InitTruckBody(m_InstallationGO.name);
            m_InstallationGO.GetComponent<PolygonCollider2D>().enabled = false;
            App.MgrData._TrackInfo.Track_Body = m_InstallationGO.name;
            m_InstallationGO.SetActive(false);
            m_GameObject.SetActive(false);
            m_MenusToolsChange.isMove = true;
            // Moves the menu on to wheels; the branches chain body to wheels to lights to exhaust
            // to Eixt.
            m_MenusToolsChange.tools = MenusToolsChange.Tool.TrackWheels;

        }

        //安装轮胎
        if (type == TrackType.Wheels && m_InstallationGO.tag == "Track_Wheel")
        {
            m_Collider2d.enabled = false;
            _isStartRecognition = false;
            _isInstance = false;
            // Disabling this component stops its Update, so the slot cannot install again; the
            // body branch gets the same effect by deactivating the object.
            enabled = false;
            m_InstallationGO.SetActive(false);
            m_InstallationGO.GetComponent<CircleCollider2D>().enabled = false;
            m_GameObject.GetComponent<CircleCollider2D>().enabled = false;
            // The slot takes the dragged part's sprite, so the part looks attached while the
            // dragged copy is hidden.
            m_GameObject.GetComponent<SpriteRenderer>().sprite = m_InstallationGO.GetComponent<SpriteRenderer>().sprite;
            App.MgrData._TrackInfo.Track_Wheel = m_InstallationGO.name;


            WeldingAudio();

            m_MenusToolsChange.isMove = true;
            m_MenusToolsChange.tools = MenusToolsChange.Tool.TrackLights;
            m_CursorShowAndHide = _TrackBody.GetComponent<CursorShowAndHide>();
            // Stage number passed to CursorShowAndHide: 1 after wheels, 2 after lights, 3 after
            // exhaust.
            m_CursorShowAndHide.CursorEvent(1);
        }
        //安装灯泡
        if (type == TrackType.Lights && m_InstallationGO.tag == "Track_Light")
        {
            m_Collider2d.enabled = false;
            _isStartRecognition = false;
            _isInstance = false;
            enabled = false;
            m_InstallationGO.SetActive(false);
            m_InstallationGO.GetComponent<BoxCollider2D>().enabled = false;
            m_GameObject.GetComponent<SpriteRenderer>().sprite  = m_InstallationGO.GetComponent<SpriteRenderer>().sprite ;
            LightsAnimation(m_InstallationGO.name);
            App.MgrData._TrackInfo.Track_Light = m_InstallationGO.name;
            WeldingAudio();
            m_MenusToolsChange.isMove = true;
            m_MenusToolsChange.tools = MenusToolsChange.Tool.TrackExhaust;
            m_CursorShowAndHide = _TrackBody.GetComponent<CursorShowAndHide>();
            m_CursorShowAndHide.CursorEvent(2);
            m_Spart_Light = m_CursorShowAndHide.G_Light.transform.GetChild(0).gameObject;

            // For this light only, the spark is raised by 0.2 local units.
            if (m_InstallationGO.name == "灯3")
            {
                m_Spart_Light.transform.localPosition = new Vector3(m_Spart_Light.transform.localPosition.x, m_Spart_Light.transform.localPosition.y + 0.2f, m_Spart_Light.transform.localPosition.z);
            }
            m_Spart_Light.GetComponent<Animator>().Play("Light_Spart");

        }
        //安装排气管
        if (type == TrackType.Exhausts && m_InstallationGO.tag == "Track_Exhaust")
        {
            m_Collider2d.enabled = false;
            _isStartRecognition = false;
            _isInstance = false;
            enabled = false;
            m_InstallationGO.SetActive(false);
            m_InstallationGO.GetComponent<PolygonCollider2D>().enabled = false;
            m_GameObject.GetComponent<SpriteRenderer>().sprite = m_InstallationGO.GetComponent<SpriteRenderer>().sprite;
            App.MgrData._TrackInfo.Track_Exhaust = m_InstallationGO.name;
            WeldingAudio();
            m_MenusToolsChange.isMove = true;
            m_MenusToolsChange.tools = MenusToolsChange.Tool.Eixt;
            m_CursorShowAndHide = _TrackBody.GetComponent<CursorShowAndHide>();
            m_CursorShowAndHide.CursorEvent(3);
            m_Spart_Exhaust = m_CursorShowAndHide.G_Exhaust.transform.GetChild(0).gameObject;
            m_Spart_Exhaust.GetComponent<Animator>().Play("Exhaust_Spart");
            StartCoroutine(IE_TrackInfo());
        }
    }


    /// <summary>
    /// 生成车身
    /// </summary>
    void InitTruckBody(string name)
    {

        // Names outside the six cases spawn nothing; _Bodys needs at least six entries or the
        // later cases index past its end.
        switch (name)
        {
            case "车身1":
                GameObject.Instantiate(_Bodys[0], _TargetPos, Quaternion.identity);
                break;
            case "车身2":
                GameObject.Instantiate(_Bodys[1], _TargetPos, Quaternion.identity);
                break;
            case "车身3":
                GameObject.Instantiate(_Bodys[2], _TargetPos, Quaternion.identity);
                break;
            case "车身4":
                GameObject.Instantiate(_Bodys[3], _TargetPos, Quaternion.identity);
                break;
            case "车身5":
                GameObject.Instantiate(_Bodys[4], _TargetPos, Quaternion.identity);
                break;
            case "车身6":
                GameObject.Instantiate(_Bodys[5], _TargetPos, Quaternion.identity);
                break;
        }
    }

    /// <summary>
    /// 灯光动画
    /// </summary>
    void LightsAnimation(string name)
    {
        // Each of the five light names plays its own animation on the slot's Animator and its own
        // horn clip; any other name plays neither.
        switch (name)
        {
            case "灯1":
                m_LightAni.Play("Light01");
                App.MgrAudio.Play("top_horn1", false, 1f, 1f);
                break;
            case "灯2":
                m_LightAni.Play("Light02");
                App.MgrAudio.Play("top_horn2",false, 1f, 1f);
                break;
            case "灯3":
                m_LightAni.Play("Light03");
                App.MgrAudio.Play("top_horn3", false, 1f, 1f);
                break;
            case "灯4":
                m_LightAni.Play("Light04");
                App.MgrAudio.Play("top_horn4", false, 1f, 1f);
                break;
            case "灯5":
                m_LightAni.Play("Light05");
                App.MgrAudio.Play("top_horn5", false, 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Waits 4 s, plays the completion alert, then after 1 s more loads the level select scene, 5 s
    /// after the exhaust install in all.
    /// </summary>
    IEnumerator IE_TrackInfo()
    {
        yield return new WaitForSeconds(4);
        App.MgrAudio.Play("truck-complete-alert",false, 1f, 1f);
        yield return new WaitForSeconds(1);
        App.MgrLevel.Load("selectlevels", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
    }

    void WeldingAudio()
    {
        // Random.Range with int bounds excludes the upper one, so each welding clip is picked
        // about half the time.
        int i = Random.Range(0, 2);//随机0或者1
        if (i == 0)
            App.MgrAudio.MultPlay("logo_changetire_1",1f, 1f);
        if (i == 1)
            App.MgrAudio.MultPlay("logo_changetire_2",1f, 1f);
    }

    public enum TrackType
    {
        CarBodys,
        Wheels,
        Lights,
        Exhausts
    }
}
