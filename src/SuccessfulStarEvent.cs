/*
 * Success screen that plays its animation, stops the looping music and turns the collected star
 * count into a rating of one to three stars. IE_InitStar then spawns that many star objects under
 * the _StarPos slots, 0.8 seconds apart. It relies on StartPlay having set m_StarCount first.
 */
using UnityEngine;
using System.Collections;

public class SuccessfulStarEvent : MonoBehaviour {
    public GameObject _Star;
    public Transform[] _StarPos;
    private int m_StarCount;
    private Animator m_StarAnimator;
    private Animator m_Animator;
    void Start()
    {
        m_Animator = GetComponent<Animator>();
    }
    public void StartPlay()
    {
        m_Animator.Play("Successful");
        App.MgrAudio.Stop("game_guilty_pleasure_loop");

        // For example, 0 to 10 collected stars rate 1, 15 rates 2, and 21 or more rates 3.
        if (App.MgrData._StarCount < 11)
        {
            m_StarCount = 1;
        }
        else if(App.MgrData._StarCount >= 11 && App.MgrData._StarCount < 21)
        {
            m_StarCount = 2;
        }
        else if(App.MgrData._StarCount >= 21)
        {
            m_StarCount = 3;
        }
    }
    IEnumerator IE_InitStar() {

        for (int i = 0; i < m_StarCount; i++)
        {
            GameObject go = Instantiate(_Star);
            // _StarPos needs at least three entries for a three-star rating.
            go.transform.parent = _StarPos[i];
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localRotation = Quaternion.identity;
            m_StarAnimator = go.GetComponent<Animator>();
            m_StarAnimator.Play("Successful_Star");
            App.MgrAudio.MultPlay("coin_magic", 1, 1);
            yield return new WaitForSeconds(0.8f);
        }
    }
    public void HeHeng()
    {
        App.MgrAudio.Play("heheng_2",false,1,1);
    }
}
