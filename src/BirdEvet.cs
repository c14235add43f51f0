/*
 * Runs a bird that idles at random intervals and starts flying when a truck tyre reaches its
 * trigger. While its state is Null and it is visible, Update counts time. Once past the interval
 * it plays the idle animation and leaves Null, so counting stops until ChangeState resets it.
 * BirdFly plays the wing sound and tweens the bird to _target over 3 seconds.
 */
using UnityEngine;

public class BirdEvet : MonoBehaviour {
    // 碰撞触发区域
    public GameObject _trigger;
    // 碰撞触发
    private Collider2D m_collider;
    // 鸟的动画
    Animator m_animator;
    // 初始化状态
    public enum BirdState
    {
        Idle, Fly, Null
    }
    BirdState m_state = BirdState.Null;

    // 起飞位置
    public Transform _target;

    // 间隔时间
    private float m_tempTime = 0;
    private int m_interval = 5;

    // Use this for initialization
    void Start () {
        m_animator = transform.GetComponent<Animator>();
        m_animator.enabled = false;
        m_collider = _trigger.GetComponent<Collider2D>();
        
        // 随机获取时间区间
        m_interval = Random.Range(3, 10);

        // 碰撞触发
        Collider2DEvent.Get(_trigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) =>
        {
            if (other.name == "轮胎_R" || other.name == "轮胎_L")
            {
                m_animator.Play("Bird_Fly");
                m_state = BirdState.Fly;
                // The trigger is turned off so that a second tyre cannot restart the fly
                // animation.
                m_collider.enabled = false;
            }
        };
        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
         {
             m_animator.enabled = true;
         };

    }

    private void Update()
    {
        if (m_state == BirdState.Null && GetComponent<Renderer>().isVisible)
        {
            if (m_tempTime > m_interval)
            {
                m_animator.Play("Bird_Idle");
                m_state = BirdState.Idle;
                m_tempTime = 0;

                // 重新更新间隔时间
                m_interval = Random.Range(3, 10);
            }
            else
            {
                m_tempTime += Time.deltaTime;
            }
        }
    }
    // 状态初始化
    public void ChangeState()
    {
        m_state = BirdState.Null;
    }
    // 飞鸟移位
    public void BirdFly()
    {
        App.MgrAudio.MultPlay("wing_flaps", 1f, 1f);
        TweenPosition.Begin(gameObject, 3, _target.position, true);
    }
    // 销毁飞鸟
    public void DestoryBird()
    {
        Destroy(gameObject);
    }
}
