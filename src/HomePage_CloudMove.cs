/*
 * Moves the object right at _Speed units per second while its renderer is visible, and sends it
 * back to _StartX once its local x passes _EndX.
 */
using UnityEngine;

public class HomePage_CloudMove : MonoBehaviour {
    public float _Speed = 0.2f;
    public float _StartX;
    public float _EndX;
    Transform m_Transform;

	void Start () 
    {
        m_Transform = transform;
	}
	
	void Update () 
    {
        if (GetComponent<Renderer>().isVisible)
        {
            m_Transform.Translate(Vector3.right * _Speed * Time.deltaTime);
        
            if (m_Transform.localPosition.x > _EndX)
            {
                // The two-argument Vector3 keeps y and sets local z to 0.
                m_Transform.localPosition = new Vector3(_StartX, m_Transform.localPosition.y);
            }
        }
	}
}
