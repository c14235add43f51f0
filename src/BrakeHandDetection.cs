using UnityEngine;

/// <summary>
/// 手刹事件管理系统
/// </summary>
public class BrakeHandDetection : MonoBehaviour {

    // 卡车组件
    private Truck m_Truck;
    // Use this for initialization
    void Start () {
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
    }

    /// <summary>
    /// 2D 碰撞检测 拉手刹
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerStay2D( Collider2D other )
    {
        if (other.tag == "Floor")
        {
            m_Truck._BrakeHand = true;
        }
    }

    /// <summary>
    /// 退出碰撞 取消手刹
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit2D( Collider2D other)
    {
        if (other.tag == "Floor")
        {
            m_Truck._BrakeHand = false;
        }
    }
}
