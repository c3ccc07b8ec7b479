/*
 * Spins the object each frame about its local RotationAxis at Speed degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	Transform _transform;
	public float Speed = 1;
	float _angle;
    public Vector3 RotationAxis = Vector3.up;
	
	private void Awake()
	{
		_transform = gameObject.transform;
	}
	
	private void Update()
	{
		// work out the angle
		_angle = Time.deltaTime * Speed % 360.0f;
		
		// rotate
		_transform.Rotate(RotationAxis, _angle);
	}
}
