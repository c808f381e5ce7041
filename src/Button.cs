using UnityEngine;

/// <summary>
/// Tappable button: touch-down plays the button sound, release sends method to target by name.
/// </summary>
public class Button : Touchable
{
	public GameObject target;
	public string method;

	public override void OnTouchUp()
	{
		if (target != null && !string.IsNullOrEmpty(method))
		{
			target.SendMessage(method);
		}
	}
}
