using UnityEngine;

/// <summary>
/// The race camera: follows the player at cameraDelta, and runs on at speed while the car is reset
/// or wrecked.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public Vector3 cameraDelta;
	public float speed;
}
