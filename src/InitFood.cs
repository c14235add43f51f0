/*
 * Spawns a random food under this transform whenever it holds only one child, registers it for
 * collision ignoring, and grows it from 60% scale into place. FoodEvent moves a pressed food to
 * another parent, which frees the spawner for the next one.
 */
using UnityEngine;
using System.Collections;

public class InitFood : MonoBehaviour
{
    public GameObject[] _FoodPrefabs;

    public Animator _Animator;

    private Transform m_Transform;

    private GameObject m_Food;

    private Vector3 m_ScaleMin;

    private Vector3 m_ScaleMax;

    void Start()
    {
        m_Transform = transform;
    }

    void Update()
    {
        // Checked every frame; the new food becomes a second child, so spawning pauses until it
        // leaves.
        if (m_Transform.childCount == 1)
        {			
			// r runs from 0 to 10, so _FoodPrefabs needs at least 11 entries.
			int r = Random.Range(0, 11);

            m_Food = Instantiate(_FoodPrefabs[r], m_Transform.position, Quaternion.identity);

            FoodEvent _Food = m_Food.GetComponent<FoodEvent>();

            // Only foods with colliders to ignore get an ID and join FoodsList.
            if (_Food._Collider2d.Length > 0)
            {
                App.MgrData.FoodNum += 1;

                _Food._ID = App.MgrData.FoodNum;

                App.MgrData.FoodsList.Add(_Food);

                _Food.OpenCollisionIgnore(_Food);
            }            

            m_Food.transform.parent = m_Transform;

            m_ScaleMax = m_Food.transform.localScale;

            // Example: a prefab scale of (1,1,1) starts at (0.6,0.6,0.6).
            m_ScaleMin = m_ScaleMax * 0.6f;

            m_Food.transform.localScale = m_ScaleMin;

            StartCoroutine(IE_StartDown());

            _Animator.Play("Down");

            App.MgrAudio.MultPlay("pop_up", 1f, 1);
        }
    }

    /// <summary>
    /// After 0.5 s the food is activated, grown back to full scale over 0.5 s and left to fall. It
    /// reads m_Food, so it acts on the latest spawn.
    /// </summary>
    IEnumerator IE_StartDown()
    {
        yield return new WaitForSeconds(.5f);

        m_Food.SetActive(true);

        TweenScale.Begin(m_Food, 0.5f, m_ScaleMax);

        m_Food.GetComponent<Rigidbody2D>().isKinematic = false;
    }
}
