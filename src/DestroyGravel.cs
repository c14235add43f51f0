using UnityEngine;

/// <summary>
/// Removes a falling bridge piece once it drops below _dropOffestY in local space.
/// </summary>
public class DestroyGravel : MonoBehaviour {
    private Transform m_Transform;
    // bindLine掉落位置
    public float _dropOffestY = -15;
    // 碎石桥Script
    public GravelBridgeEvent m_GravelBridgeEvent;
    // Use this for initialization
    void Start()
    {
        m_Transform = transform;
    }

    // Update is called once per frame
    void Update () {

        // 销毁
        if ( m_Transform.localPosition.y < _dropOffestY)
        {
            Destroy(gameObject);
        }
    }
}
