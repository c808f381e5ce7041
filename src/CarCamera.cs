using UnityEngine;

/// <summary>
/// The race camera: follows the player at cameraDelta, and runs on at speed (km/h) while the car is
/// reset or wrecked.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public Vector3 cameraDelta;
	public float speed;

	void LateUpdate()
	{
		GameController game = GameController.instance;
		if (game.gameOver || game.carResetting)
		{
			transform.position += Vector3.right * Global.GetUnitySpeed(speed) * Time.deltaTime;
		}
		else
		{
			transform.position = new Vector3(game.playerObj.transform.position.x, 0f, 0f) + cameraDelta;
		}
	}
}
