using UnityEngine;

/// <summary>
/// Has no behaviour; the particle field is never assigned.
/// </summary>
public class TestSmoke : MonoBehaviour {
	private ParticleSystem m_particlesystem;

	void Start () {
    }
	
	void Update () {
	
	}
}
