using UnityEngine;

/// <summary>
/// Gas, brake or horn: while held, gas and brake set the player car's isThrottleOn or isBrakesOn,
/// and the horn sounds with the police lights on (the horn moves the car ahead aside).
/// </summary>
public class Pedal : Multitouchable
{
	public enum Kind
	{
		gas,
		brake,
		horn
	}

	public Kind kind;

	public override void OnTouchDown(Vector3 touchPosition)
	{
		Press(true);
	}

	public override void OnTouchUp()
	{
		Press(false);
	}

	private void Press(bool down)
	{
		PlayerCarControl car = GameController.instance.playerObj;
		if (kind == Kind.gas)
		{
			car.isThrottleOn = down;
		}
		else if (kind == Kind.brake)
		{
			car.isBrakesOn = down;
		}
		else if (down)
		{
			car.ShowPoliceSignals();
			SoundManager.instance.PlayHornSound();
		}
		else
		{
			car.HidePoliceSignals();
			SoundManager.instance.StopHornSound();
		}
	}
}
