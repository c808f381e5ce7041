using UnityEngine;

/// <summary>
/// Common state of a car on the road: speed, steering and wheels.
/// </summary>
public class CarController : MonoBehaviour
{
	public Collider carCollider;
	public Transform[] wheelObjs;
	public bool wheelRotate;
	public float wheelSpeed = 360f;
	public float turnSpeed = 10f;
	public bool backward;
	public bool isMoving = true;

	[System.NonSerialized]
	public float currentSpeed;
	[System.NonSerialized]
	public float maxSpeed;
	[System.NonSerialized]
	public float turnValue;
}
