using UnityEngine;

/// <summary>
/// One lane of the road between its two lines; backward lanes carry oncoming traffic.
/// </summary>
[System.Serializable]
public class Track
{
	public GameObject leftLine;
	public GameObject rightLine;
	public bool backward;
}
