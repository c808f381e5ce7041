using UnityEngine;

/// <summary>
/// One choice of a control setting in the options, stored as an int under key ("steering": 0 tilt,
/// 1 touch; "acceleration": 0 throttle, 1 auto) for PlayerCarControl. The chosen one shows its
/// mark; a new steering choice is reported to analytics.
/// </summary>
public class ControlOption : Touchable
{
	public string key;
	public int value;
	public GameObject mark;

	void OnEnable()
	{
		mark.SetActive(PlayerPrefs.GetInt(key, 0) == value);
	}

	public override void OnTouchUp()
	{
		if (key == "steering" && PlayerPrefs.GetInt(key, 0) != value)
		{
			SwrveUserProperties.SetSteering(value == 0 ? "tilt" : "touch");
		}
		PlayerPrefs.SetInt(key, value);
		foreach (ControlOption option in transform.parent.GetComponentsInChildren<ControlOption>())
		{
			option.OnEnable();
		}
	}
}
