/*
 * Keeps the camera on the truck body, 2.5 units above it at depth disZ, but only while the body's
 * x lies strictly between _StartX and _EndX. Outside that span the camera stays where it last was.
 * LateUpdate runs after the frame's Update calls.
 */
using UnityEngine;

public class CameraFollowTrack : MonoBehaviour {

    // 卡车组件
   private Truck Sc_Truck;

    // Transform组件
    Transform _transform;
    // 摄像机框的位置Z
    public float disZ = -22.5f;
    // 摄像机摇晃最远点
    public float _EndX = 100;
    // 摄像机摇晃的最近点
    public float _StartX = 100;
	
    void Start()
    {
        Sc_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        _transform = transform;
    }
    // Update is called once per frame
    void LateUpdate () {
        if ( Sc_Truck._TruckBody.transform.position.x < _EndX )
        {
            if (Sc_Truck._TruckBody.transform.position.x > _StartX)
            {
                // 摄像机跟随
                _transform.position = new Vector3(Sc_Truck._TruckBody.transform.position.x, Sc_Truck._TruckBody.transform.position.y + 2.5f, disZ);
            }
        }
	}
}
