/*
 * Makes a balloon drift and pop. Its Animator stays off until the balloon first becomes visible.
 * From then on, while it is visible, Update starts a new random tween each time more than m_time
 * seconds have built up, and that same m_time is the tween length. A click plays the destroy
 * animation and a pop sound, and BalloonDestroy removes the parent, so the whole prefab goes.
 */
using UnityEngine;
public class BalloonEvent : MonoBehaviour {
    //开始分配位置范围
    int m_OffestX = 2;//x
    int m_OffestY = 2;//y
    // 动画组件
    Animator m_Animator;
    //目标位置
    Vector2 m_Target= Vector2.zero;
    //目标移动时间
    public float m_time= 5;

    // 每一段的时间
    float m_TempTime = 0;

    // 父物体:气球预设预设体
    GameObject m_Parent;
    private void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_Parent = transform.parent.gameObject;
        m_Animator.enabled = false;
        VisibleEvent.Get(this.gameObject).Event_BecameVisible += () =>
        {
            m_Animator.enabled = true;
            RandomPosition();
        };
    }
    // 销毁气球机制「点击」
    void OnClick()
    {
        m_Animator.Play("Balloon_Destroy");
        App.MgrAudio.MultPlay("ballon_break", 1f, 1f);
    }

    //动画销毁气球
    private void BalloonDestroy()
    {
        Destroy(m_Parent);
    }

    /// <summary>
    /// 随机移动位置
    /// </summary>
    private void Update()
    {
        if (GetComponent<Renderer>().isVisible)
        {
            if (m_TempTime > m_time)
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
    //气球随机偏移位置
    void RandomPosition()
    {
        // The int overload of Random.Range excludes its upper bound, so x and y each fall in
        // -2..2, giving one of 25 grid targets.
        int x = Random.Range(-m_OffestX, m_OffestX + 1);
        int y = Random.Range(-m_OffestY, m_OffestY + 1);
        m_Target.x = x;
        m_Target.y = y;
        TweenPosition.Begin(gameObject, m_time, m_Target);
    }
}
