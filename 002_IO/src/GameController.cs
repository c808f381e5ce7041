using UnityEngine;

/// <summary>
/// Runs a race: the player's car, the road's lanes, the camera and the run's figures.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;

	public PlayerCarControl playerObj;
	public CarCamera carCamera;
	public Track[] tracks;

	public float score;
	public float distanceTravelled;
	public float over100Time;
	public float oppositeDirectionTime;
	public int crashes;
	public bool gameOver;
	public bool carResetting;
	public bool isPaused;

	void Awake()
	{
		instance = this;
	}

	public void AddScore(int points)
	{
		score += points;
	}
}
