/*
 * Spins a 2D car's wheels with physics: each wheel stays rotation-locked until _IsStart is set,
 * and then every physics step frees the wheel and applies torque whose sign follows _Forward.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
	public GameObject _CarBody;
	public GameObject[] _Wheels;
	
	[HideInInspector]
	public bool _IsStart;
	[HideInInspector]
	public bool _Forward;
	public float _Speed = 80f;

	void Start ()
	{
		for (int i = 0; i < _Wheels.Length; i++) {
			_Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
		}
	}
	
	void FixedUpdate ()
	{
		if (_IsStart) {
			if (_Forward) {
				for (int i = 0; i < _Wheels.Length; i++) {
					_Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
					// Negative torque turns the wheel clockwise in Unity 2D. Scaling by
					// fixedDeltaTime gives 80 × 0.02 = 1.6 per step at the default 50 Hz.
					_Wheels[i].GetComponent<Rigidbody2D>().AddTorque (-_Speed*Time.fixedDeltaTime);
				}
			}
			else {
				for (int i = 0; i < _Wheels.Length; i++) {
					_Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
					_Wheels[i].GetComponent<Rigidbody2D>().AddTorque (_Speed*Time.fixedDeltaTime);
				}
			}
		}
	}
}
