using UnityEngine;

/// <summary>
/// The player car's engine sound in a race scene: running state, RPM and volume.
/// </summary>
public class EngineSoundController : MonoBehaviour
{
	public static EngineSoundController instance;

	public bool running;
	public float rpm;
	public float volume;

	void Awake()
	{
		instance = this;
		volume = PlayerPrefs.GetFloat("soundValue", 0.5f);
	}

	public void StartEngine(int startRpm)
	{
		running = true;
		rpm = startRpm;
	}

	public void StopEngine()
	{
		running = false;
		rpm = 0f;
	}

	public void SetRPM(float newRpm)
	{
		if (running)
		{
			rpm = newRpm;
		}
	}

	public void SetVolume(float newVolume)
	{
		volume = newVolume;
	}
}
