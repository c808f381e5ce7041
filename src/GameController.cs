using UnityEngine;

/// <summary>
/// Runs a race: the player's car chosen in the garage, the road's lanes, the camera, the traffic
/// ahead and the run's figures. Modes without lives end when the race time runs out.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;

	public PlayerCarControl playerObj;
	public CarCamera carCamera;
	public Track[] tracks;
	public GameObject turnButtons;
	public GameObject gasPedal;
	public GameObject hornButton;
	public TextMesh scoreText;
	public TextMesh speedText;
	/// <summary>
	/// Traffic is spawned up to this far ahead of the camera.
	/// </summary>
	public float spawnDistance = 80f;

	public float score;
	public float distanceTravelled;
	public float over100Time;
	public float oppositeDirectionTime;
	public int crashes;
	public bool gameOver;
	public bool carResetting;
	public bool isPaused;
	/// <summary>
	/// Seconds left in the modes that end on time (one_line, daily_race); 0 in lives modes.
	/// </summary>
	public float raceTime;

	private float nextCarX;
	private float metres;
	private float fastSeconds;
	private float oppositeSeconds;

	void Awake()
	{
		instance = this;
		bool livesMode = Global.playModeType == Global.PlayModeType.normal || Global.playModeType == Global.PlayModeType.two_line;
		// Lives count only in lives modes (the player's Start sets them there).
		PlayerCarControl.Life_amount = 0;
		raceTime = livesMode ? 0f : TSVManager.instance.RaceTime;
		for (int i = 0; i < tracks.Length; i++)
		{
			// Two-way traffic: the left half of the road is oncoming.
			tracks[i].backward = Global.playModeType == Global.PlayModeType.two_line && i < tracks.Length / 2;
		}
		// The garage stores every car looked at; only an owned one is raced, else the highest owned.
		int car = PlayerPrefs.GetInt("car", 0);
		if (!CarsData.carsInfo[car].available)
		{
			car = CarsData.HighestUnlocked;
		}
		PlayerCarControl.carID = car;
		GarageController.selectedCarIndex = car;
		playerObj = CreationHelper.Spawn<PlayerCarControl>("Race/" + CarsData.instance.cars[car].name, new Vector3(0f, 0f, tracks[tracks.Length - 1].Center()));
		CarInfo info = CarsData.carsInfo[car];
		// Garage upgrades: the gears' speeds scale with the speed level, the brake with the braking level.
		float speedMod = TSVManager.instance.GetCarSpeedMod(car, info.speed);
		playerObj.gears = System.Array.ConvertAll(playerObj.gears, gear => gear.Duplicate());
		foreach (PlayerCarControl.Gear gear in playerObj.gears)
		{
			gear.minVel *= speedMod;
			gear.maxVel *= speedMod;
		}
		playerObj.currentSpeed = playerObj.gears[0].minVel;
		playerObj.maxSpeed = playerObj.gears[playerObj.gears.Length - 1].maxVel;
		playerObj.brakeController = playerObj.brakeController.Duplicate();
		playerObj.brakeController.maxVel = TSVManager.instance.GetBrakeVelocityMax(car) * TSVManager.instance.GetCarBrakingMod(car, info.brake);
		playerObj.bodyRenderer.material.color = CarsData.instance.cars[car].paintColors[info.color];
		playerObj.ChangeDecal(info.decal, info.decalColor);
		turnButtons.SetActive(!playerObj.tiltSteering);
		gasPedal.SetActive(!playerObj.autoAcceleration);
		hornButton.SetActive(playerObj.special);
		nextCarX = TSVManager.instance.TrafficGap;
	}

	public void AddScore(int points)
	{
		score += points;
	}

	void Update()
	{
		if (gameOver || isPaused)
		{
			return;
		}
		float speed = playerObj.currentSpeed;
		if (!carResetting)
		{
			// Figures are kept in whole metres and seconds, as the results show them.
			metres += speed / 3.6f * Time.deltaTime;
			distanceTravelled = Mathf.FloorToInt(metres);
			if (speed > 100f)
			{
				fastSeconds += Time.deltaTime;
				over100Time = Mathf.FloorToInt(fastSeconds);
			}
			if (tracks[TrackAt(playerObj.transform.position.z)].backward)
			{
				oppositeSeconds += Time.deltaTime;
				oppositeDirectionTime = Mathf.FloorToInt(oppositeSeconds);
			}
		}
		SpawnTraffic();
		scoreText.text = ((int)score).ToString();
		speedText.text = (int)speed + " KM/H";
		if (raceTime > 0f)
		{
			raceTime -= Time.deltaTime;
			if (raceTime <= 0f)
			{
				gameOver = true;
				GameInterface.instance.OpenResultWindow();
			}
		}
	}

	/// <summary>
	/// The lane under z, the outer lanes reaching past the road.
	/// </summary>
	int TrackAt(float z)
	{
		int i = 0;
		while (i < tracks.Length - 1 && z < tracks[i].rightLine.transform.position.z)
		{
			i++;
		}
		return i;
	}

	/// <summary>
	/// Spawns traffic from the spawn table every TrafficGap along the road, each car in a random
	/// lane at a random speed of its row.
	/// </summary>
	void SpawnTraffic()
	{
		TSVManager table = TSVManager.instance;
		while (nextCarX < carCamera.transform.position.x + spawnDistance)
		{
			int lane = Random.Range(0, tracks.Length);
			TSVManager.SpawnCar row = table.SpawnCars[Random.Range(0, table.SpawnCars.Count)];
			TrafficCar car = CreationHelper.Spawn<TrafficCar>(row.Prefab, new Vector3(nextCarX, 0f, tracks[lane].Center()));
			car.track = lane;
			car.backward = tracks[lane].backward;
			car.currentSpeed = Random.Range(row.MinSpeed, row.MaxSpeed);
			nextCarX += table.TrafficGap;
		}
	}
}
