/*
 * Collectible star that counts one pickup when an object tagged Track_Body or Trailer enters it,
 * and plays its flashing animation and a sound. The animator stays off until the star first
 * becomes visible.
 */
using UnityEngine;

public class StarEvent : MonoBehaviour {
    private Animator m_animator;
    private Collider2D m_collider;
	void Start () {
        m_animator = GetComponent<Animator>();
        m_collider = GetComponent<Collider2D>();
        m_animator.enabled = false;
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.tag == "Track_Body" || other.tag == "Trailer")
            {
                m_animator.Play("Star_Flashing");
                // The collider is turned off so the same star cannot be counted twice.
                m_collider.enabled = false;
                App.MgrData._StarCount++;
                App.MgrAudio.MultPlay("coin_magic", 1, 1);
            }
        };

        VisibleEvent.Get(gameObject).Event_BecameVisible += delegate()
        {
            m_animator.enabled = true;

        };
	}
    /// <summary>
    /// 销毁星星
    /// </summary>
    public void DestroyStar()
    {
        Destroy(gameObject);
    }
}
