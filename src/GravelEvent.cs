/*
 * Breaks a gravel pile when an object named "轮胎_R" enters its trigger. It plays a crack sound and
 * releases each child piece to physics one after another. Each piece fades and is destroyed, and
 * the pile itself is removed with its last piece.
 */
using UnityEngine;
using System.Collections;

public class GravelEvent : MonoBehaviour
{
    private Transform m_Transform;

    private Collider2D m_Collider2d;

    void Start()
    {
        m_Transform = transform;

        m_Collider2d = transform.GetComponent<Collider2D>();

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (other.name == "轮胎_R")
            {
                StartCoroutine(IE_GravelDown());

                App.MgrAudio.MultPlay("rock_crack", 1f, 1);

                // Disabling the trigger makes the break run only once.
                m_Collider2d.enabled = false;
            }
        };
    }

    IEnumerator IE_GravelDown()
    {
        // Children are released 0.1 s apart, and each gets its own destroy coroutine.
        for (int i = 0; i < m_Transform.childCount; i++)
        {
            m_Transform.GetChild(i).GetComponent<Rigidbody2D>().isKinematic = false;

            StartCoroutine(IE_Destroy(m_Transform.GetChild(i).gameObject));

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Each piece lasts 2 s after release, fades for 0.5 s through its TweenAlpha, then is
    /// destroyed.
    /// </summary>
    IEnumerator IE_Destroy(GameObject go)
    {
        yield return new WaitForSeconds(2f);

        go.GetComponent<TweenAlpha>().enabled = true;

        yield return new WaitForSeconds(.5f);

        Destroy(go);

        // Destroy is deferred to the end of the frame, so the last piece still counts here.
        if(m_Transform.childCount <= 1)
        {
            Destroy(gameObject);
        }
    }
}
