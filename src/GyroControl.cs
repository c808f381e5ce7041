using UnityEngine;

/// <summary>
/// Tilt steering: currentInput follows the device's sideways tilt, -1 to 1.
/// </summary>
public class GyroControl : MonoBehaviour
{
	public static GyroControl Instance;

	public float currentInput;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		currentInput = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
	}
}
