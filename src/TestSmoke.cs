using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class TestSmoke : MonoBehaviour {
	void Start () {
    }
	
	void Update () {
	
	}
}
