using UnityEngine;

/// <summary>
/// A traffic car driving its lane.
/// </summary>
public class TrafficCar : CarController
{
	public void RemoveCar(bool crashed)
	{
		Destroy(gameObject, 1f);
	}

	public void TryChangeTrack()
	{
	}

	public void BlackOut()
	{
	}

	public void Jump(float height)
	{
	}

	void Blink()
	{
	}
}
