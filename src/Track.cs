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

	/// <summary>
	/// z of the lane's middle.
	/// </summary>
	public float Center()
	{
		return (leftLine.transform.position.z + rightLine.transform.position.z) / 2f;
	}
}
