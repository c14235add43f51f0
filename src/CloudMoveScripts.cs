/*
 * Scrolls a cloud rightward only while it is visible, and puts it back at _StartPosX once its x
 * passes _EndPosX.
 */
using UnityEngine;
public class CloudMoveScripts : MonoBehaviour {

    private Transform m_Transform;
    // 起始位置
    public float _StartPosX = -30f;
    //EndPositionX移动终点位置
    public float _EndPosX = 400f;
    // 移动速度
    public float _Speed = 1f;

    void Start () {
        m_Transform = transform;
    }
	
	// Update is called once per frame
	void Update () {
        
        if ( GetComponent<Renderer>().isVisible )
        {
            if (m_Transform.position.x < _EndPosX)
            {
                // Movement starts only from _StartPosX - 1 onward. With _Speed 1 the cloud moves
                // 0.6 units a second.
                if (m_Transform.position.x >= _StartPosX - 1f)
                    m_Transform.Translate(Vector3.right * _Speed * Time.deltaTime*0.6f);
            }
            else if (m_Transform.position.x > _EndPosX)
            {
                // 回到起始位置
                m_Transform.position = new Vector3(_StartPosX, m_Transform.position.y, m_Transform.position.z);
            }
        }
        
    }
}
