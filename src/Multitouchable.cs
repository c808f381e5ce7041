using UnityEngine;

/// <summary>
/// Touch receiver that keeps its own finger while other fingers touch elsewhere (steering, pedals);
/// TouchManager passes the touch's world position.
/// </summary>
public class Multitouchable : MonoBehaviour
{
	public virtual void OnTouchDown(Vector3 touchPosition)
	{
	}

	public virtual void OnTouchUp()
	{
	}
}
