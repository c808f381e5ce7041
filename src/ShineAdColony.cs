using UnityEngine;

/// <summary>
/// A shine on the video banner, started once the banner is in.
/// </summary>
public class ShineAdColony : MonoBehaviour
{
	public bool started;

	public void StartShining()
	{
		started = true;
	}
}
