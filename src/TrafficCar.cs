using UnityEngine;

/// <summary>
/// A traffic car driving its lane at currentSpeed (km/h), oncoming when backward; removed once it
/// is behind the race camera.
/// </summary>
public class TrafficCar : CarController
{
	public int track;
	private float targetZ;

	void Start()
	{
		targetZ = transform.position.z;
		transform.rotation = Quaternion.Euler(0f, backward ? 270f : 90f, 0f);
	}

	void Update()
	{
		Vector3 pos = transform.position;
		if (isMoving)
		{
			pos.x += (backward ? -1f : 1f) * Global.GetUnitySpeed(currentSpeed) * Time.deltaTime;
		}
		// Lane changes go sideways at 1.5 units a second.
		pos.z += Mathf.Clamp(targetZ - pos.z, -1.5f * Time.deltaTime, 1.5f * Time.deltaTime);
		transform.position = pos;
		if (pos.x < GameController.instance.carCamera.transform.position.x - 5f)
		{
			RemoveCar(false);
		}
	}

	/// <summary>
	/// Takes the car off the road: a crashed one blinks for a second first.
	/// </summary>
	public void RemoveCar(bool crashed)
	{
		carCollider.enabled = false;
		if (crashed)
		{
			Blink();
			Destroy(gameObject, 1f);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Horn ahead: moves over to a neighbouring lane of the same direction, the left one first.
	/// </summary>
	public void TryChangeTrack()
	{
		Track[] tracks = GameController.instance.tracks;
		for (int lane = track - 1; lane <= track + 1 && targetZ == transform.position.z; lane += 2)
		{
			if (lane >= 0 && lane < tracks.Length && tracks[lane].backward == backward)
			{
				track = lane;
				targetZ = tracks[lane].Center();
			}
		}
	}

	/// <summary>
	/// Wrecked: stops, its paint burnt black.
	/// </summary>
	public void BlackOut()
	{
		isMoving = false;
		foreach (Renderer part in GetComponentsInChildren<Renderer>())
		{
			part.material.color = Color.black;
		}
	}

	public void Jump(float height)
	{
		iTween.MoveBy(gameObject, Vector3.up * height, 0.5f);
	}

	void Blink()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActive(!child.activeSelf);
		}
		Invoke("Blink", 0.2f);
	}
}
