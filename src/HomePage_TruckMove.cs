/*
 * Runs the title screen. Awake shows the title for the system language. Start starts the looping
 * music, caches the animators, the camera and the button collider, and hooks the button so that a
 * press loads the "assembly" scene. Each frame, Update pushes every wheel forward at a fixed speed
 * and spins it. LateUpdate then keeps the camera one unit ahead of the truck body on x.
 */
using UnityEngine;
using System.Collections;

public class HomePage_TruckMove : MonoBehaviour
{
    public GameObject[] _Wheels;
    public GameObject _EnglishTitle;
    public GameObject _ChinaTitle;
    public GameObject _Light;
    public GameObject _Player;
    public GameObject _TruckBody;
    public GameObject _Button;

    Animator m_LightAni;
    Animator m_PlayerAni;
    Camera m_Camera;
    Collider2D m_ButtonCollider;
    /// <summary>
    /// Horizontal wheel velocity in units per second; the per-frame wheel spin is also derived from
    /// it.
    /// </summary>
    float m_Speed = 6;

    void Awake()
    {
        // Only Simplified and Traditional Chinese get the Chinese title; every other system
        // language gets the English one.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified||Application.systemLanguage==SystemLanguage.ChineseTraditional)
        {
            _EnglishTitle.SetActive(false);
            _ChinaTitle.SetActive(true);
        }
        else
        {
            _EnglishTitle.SetActive(true);
            _ChinaTitle.SetActive(false);
        }
    }

    void Start()
    {
        App.MgrAudio.Play("index_guilty_pleasure_loop",true);
        m_LightAni = _Light.GetComponent<Animator>();
        m_LightAni.Play("Light05");
        m_PlayerAni = _Player.GetComponent<Animator>();
        m_Camera = Camera.main;
        m_ButtonCollider = _Button.GetComponent<Collider2D>();

        // The handler gets both press and release; only the press (down true) acts.
        UIEventListener.Get(_Button).onPress += delegate(GameObject go, bool down)
        {
            if (down)
            {
                App.MgrAudio.Play("play_press");
		        App.MgrTool.TweenPress(_Button,0.2f,1.2f);
                // The audio, the press tween and the scene load all start in the same press,
                // before the collider is removed.
                App.MgrLevel.Load("assembly", 1, LoadType.LoadingCacheStreamFadeAsync);
                //按钮不会再响应，代表进入下一场景
                Destroy(m_ButtonCollider);
            }
        };
    }

    void Update()
    {
        TruckMove();
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the camera reads the truck body's
    /// position after the wheels have been driven.
    /// </summary>
    void LateUpdate()
    {
        CameraFollow();
    }

    void TruckMove()
    {
        m_PlayerAni.Play("Player_Driving");
        for (int i = 0; i < _Wheels.Length; i++)
        {
            // Only x is overwritten each frame; the current y velocity is kept, so gravity and
            // bumps still act vertically.
            _Wheels[i].GetComponent<Rigidbody2D>().velocity = new Vector2(m_Speed, _Wheels[i].GetComponent<Rigidbody2D>().velocity.y);
            // Turns each wheel about its own centre on the z axis by -m_Speed × 0.05 = -0.3
            // degrees per frame when m_Speed is 6.
            _Wheels[i].transform.RotateAround(_Wheels[i].transform.position, Vector3.forward, -m_Speed * 0.05f);
        }
    }

    void CameraFollow()
    {
        // Camera x follows the body plus one unit; the camera's y and z stay unchanged.
        m_Camera.transform.position = new Vector3(_TruckBody.transform.position.x + 1, m_Camera.transform.position.y, m_Camera.transform.position.z);
    }


    /// <summary>
    /// Pulses the button through scale 1.2, then 0.8, then 1, with each step 0.1 seconds apart.
    /// </summary>
    IEnumerator IE_ButtonAni()
    {
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(_Button, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(_Button, 0.1f, new Vector3(0.8f, 0.8f, 0.8f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(_Button, 0.1f, new Vector3(1, 1,1));
    }
}
