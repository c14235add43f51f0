/*
 * Floats a bubble around at random and bursts it on a click or when the truck body or trailer
 * touches it. Both paths turn the collider off and play the burst animation and a pop sound.
 * DestoryBubble then destroys the parent, so the whole prefab goes. The Animator and the drifting
 * start only once the bubble becomes visible, and while it is visible a new tween begins each time
 * more than _Time seconds pass.
 */
using UnityEngine;
public class BubbleEvent : MonoBehaviour
{
    // 碰撞覆盖区域
    Collider2D m_collider;
    // 碰撞触发修改
    Animator m_animator;
    // 父物体
    GameObject m_Parent;
    //目标移动时间
    public float _Time = 5f;

    // 每一段的时间
    float m_TempTime = 0;

    // 目标位置
    Vector2 m_Target = Vector2.zero;
    // X方向覆盖区域
    int m_OffestX = 4;
    // Y方向覆盖区域
    int m_OffestY = 2;

    void Start()
    {
        m_Parent = transform.parent.gameObject;
        m_collider = transform.GetComponent<Collider2D>();
        m_animator = transform.GetComponent<Animator>();
        m_animator.enabled = false;
        // 鼠标点击碰撞检测
        UIEventListener.Get(gameObject).onClick += (GameObject go) =>
        {
            // Turning the collider off first stops later trigger contacts from replaying the
            // burst.
            m_collider.enabled = false;
            m_animator.Play("Bubble_Burst");
            App.MgrAudio.MultPlay("popping_bubble" ,1f, 1f);
        };

        // 碰撞检测
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) =>
        {
            if (other.tag == "Track_Body" || other.tag == "Trailer")
            {
                m_collider.enabled = false;
                m_animator.Play("Bubble_Burst");
                App.MgrAudio.MultPlay("popping_bubble", 1f, 1f);
            }
        };

        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            m_animator.enabled = true;
            RandomPosition();
        };
    }

    // 动画销毁气泡
    public void DestoryBubble()
    {
        Destroy(m_Parent);
    }

    private void Update()
    {

        if (GetComponent<Renderer>().isVisible)
        {
            if (m_TempTime > _Time)
            {
                RandomPosition();
                m_TempTime = 0;
            }
            else
            {
                m_TempTime += Time.deltaTime;
            }
        }
    }
    void RandomPosition()
    {
        // Random.Range with ints excludes the upper bound, so x lands in -4..4 and y in -2..2.
        int x = Random.Range(-m_OffestX, m_OffestX + 1);
        int y = Random.Range(-m_OffestY, m_OffestY + 1);
        m_Target.x = x;
        m_Target.y = y;
        TweenPosition.Begin(gameObject, _Time, m_Target);
    }
}
