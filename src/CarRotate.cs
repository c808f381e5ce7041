/*
 * Turns the car through the garage controller: a constant spin every frame, replaced by the
 * finger's drag movement while touched.
 */
using UnityEngine;

public class CarRotate : Touchable
{
	public GarageController garageController;

	public Vector2 defaultRotation = new Vector2(1, 0);
	Vector2 lastPosition;

	bool isAutoRotating = true;

	public override void OnTouchDown (Vector2 touchPos)
	{
		lastPosition = touchPos;
		isAutoRotating = false;
	}

	public override void OnTouchUp ()
	{
		base.OnTouchUp ();
		isAutoRotating = true;
	}

	public override void OnTouchDrag (Vector2 touchPos)
	{
		// This is the previous position minus the current one; advancing lastPosition means each
		// drag passes only the movement since the last call.
		Vector2 delta = lastPosition - touchPos;
		lastPosition = touchPos;

		garageController.RotateCar(delta);
	}

	void Update()
	{
		if(isAutoRotating)
		{
			garageController.RotateCar (defaultRotation);

		}
	}
}
