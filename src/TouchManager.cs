using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the fingers (or the mouse) into touch calls on the Touchable and Multitouchable under them,
/// and drags Slider buttons. Each finger keeps the receiver it went down on until it lifts.
/// </summary>
public class TouchManager : MonoBehaviour
{
	public static TouchManager instance;

	/// <summary>
	/// World position of the screen centre.
	/// </summary>
	public Vector3 center;

	private Dictionary<int, Component> receivers = new Dictionary<int, Component>();

	void Awake()
	{
		instance = this;
		center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				Handle(touch.fingerId, touch.position, touch.phase == TouchPhase.Began, touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
			}
		}
		else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			Handle(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
		}
	}

	private void Handle(int finger, Vector2 screenPos, bool down, bool up)
	{
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
		Component receiver;
		if (down)
		{
			receiver = Hit(screenPos);
			if (receiver == null)
			{
				return;
			}
			receivers[finger] = receiver;
			if (receiver is Touchable)
			{
				((Touchable)receiver).OnTouchDown(screenPos);
			}
			else if (receiver is Multitouchable)
			{
				((Multitouchable)receiver).OnTouchDown(worldPos);
			}
			else
			{
				((Slider)receiver).dragging = true;
			}
		}
		if (!receivers.TryGetValue(finger, out receiver))
		{
			return;
		}
		if (receiver == null)
		{
			receivers.Remove(finger);
			return;
		}
		if (receiver is Touchable)
		{
			if (!down && !up)
			{
				((Touchable)receiver).OnTouchDrag(screenPos);
			}
			if (up)
			{
				((Touchable)receiver).OnTouchUp();
			}
		}
		else if (receiver is Multitouchable)
		{
			if (up)
			{
				((Multitouchable)receiver).OnTouchUp();
			}
		}
		else
		{
			Slider slider = (Slider)receiver;
			// The release keeps the position Slider.Update clamped to the bar on the frames before.
			if (up)
			{
				slider.SetNewValue();
			}
			else
			{
				Vector3 buttonPos = slider.sliderButton.transform.position;
				slider.sliderButton.transform.position = new Vector3(worldPos.x, buttonPos.y, buttonPos.z);
			}
		}
		if (up)
		{
			receivers.Remove(finger);
		}
	}

	/// <summary>
	/// The receiver on the collider under the screen point: a Touchable or Multitouchable, or the
	/// Slider whose button it is.
	/// </summary>
	private Component Hit(Vector2 screenPos)
	{
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit))
		{
			return null;
		}
		GameObject go = hit.collider.gameObject;
		Component receiver = go.GetComponent<Touchable>();
		if (receiver == null)
		{
			receiver = go.GetComponent<Multitouchable>();
		}
		if (receiver == null && go.transform.parent != null)
		{
			Slider slider = go.transform.parent.GetComponent<Slider>();
			if (slider != null && slider.sliderButton == go)
			{
				receiver = slider;
			}
		}
		return receiver;
	}
}
