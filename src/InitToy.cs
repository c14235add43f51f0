/*
 * Keeps a toy spawning under this object. A new one is made whenever exactly one child remains.
 * The toy is parented here, shrunk to 60%, and the Down animation and pop sound play. After half a
 * second the toy grows back to its prefab scale and its rigidbody turns dynamic so physics takes
 * over.
 */
using UnityEngine;
using System.Collections;

public class InitToy : MonoBehaviour {

    public GameObject[] _ToyPrefabs;
    Transform m_Transform;
    GameObject m_Toy;
	Vector3 m_ScaleMin,m_ScaleMax;
    public Animator _Animator;
	void Start () 
    {
        m_Transform = transform;
	}

    void Update()
    {
        // The new toy raises the child count to two, so no further spawn happens until a toy
        // leaves this transform.
        if (m_Transform.childCount == 1)
        {
            // The integer Random.Range excludes its upper bound and gives 0–9, so _ToyPrefabs
            // needs at least ten entries.
            int tIndex=Random.Range(0,10);
            m_Toy=Instantiate(_ToyPrefabs[tIndex],m_Transform.position,Quaternion.identity);
            m_Toy.transform.parent = m_Transform;
            m_ScaleMax=m_Toy.transform.localScale;
            // Example: a prefab scale of (1,1,1) gives a start scale of (0.6,0.6,0.6), which is
            // tweened back to (1,1,1).
            m_ScaleMin=m_ScaleMax*0.6f;
            m_Toy.transform.localScale = m_ScaleMin;
            StartCoroutine(IE_StartDown());
            _Animator.Play("Down");
            App.MgrAudio.MultPlay("pop_up");
        }
    }

    IEnumerator IE_StartDown()
    { 
        yield return new WaitForSeconds(0.5f);
        m_Toy.SetActive(true);
        TweenScale.Begin(m_Toy, 0.5f, m_ScaleMax);
        m_Toy.GetComponent<Rigidbody2D>().isKinematic = false;
    }


}
