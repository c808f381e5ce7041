/*
 * Drives the player's car each frame and resolves its contact with traffic and the road edges.
 * Update turns the input flags (throttle, brake, auto-acceleration, tilt) into braking,
 * accelerating or coasting. It then advances currentSpeed along the current gear's curve or the
 * brake curve, and shifts gears with a timed pause. It also tracks overtakes for combo scoring,
 * pins the car against the barriers and tilts the body. Collisions either slow the car, restart it
 * behind the camera, or end the run, depending on speed, mode and lives. Awake must set the
 * starting speed before Update runs, and Start loads the scoring and life values through
 * GetValuesFromTSV.
 */
using UnityEngine;

public class PlayerCarControl : CarController {

	/// <summary>
	/// Which road edge the car is held against. Update uses it to block steering further into that
	/// edge and to keep the car pinned there.
	/// </summary>
	private enum BarierCollision
	{
		none,
		left,
		right
	}


	private const float speed100kmh = 6.34f;
	private const float maxAcceleration = 0.35f;
	private const float minAcceleration = 0.05f;

	private BarierCollision barierCollision;

    /// <summary>
    /// Speed bands in ascending order. Awake takes the last band's maxVel as maxSpeed. Shifting
    /// moves one index at a time, and UpdateGear searches only downward from the current index.
    /// </summary>
    public Gear[] gears;
    public BreakController brakeController;
    /// <summary>
    /// Times to reach full tilt. RotateCar turns max/time into degrees per second: with maxRotFB 3
    /// and rotTimeF 0.25, the nose dips at 12 degrees/s and reaches its limit in 0.25 s.
    /// </summary>
    public float rotTimeLR = 0.15f, rotTimeF = 0.25f, rotTimeB = 0.1f;
    public float maxRotLR = 4f, maxCarRot = 6f, maxRotFB = 3f;

    public int speedUpgrade, steerUpgrade, brakeUpgrade, price;
	/// <summary>
	/// CheckCloseOverTake treats a car as close when the side-to-side gap is under twice this
	/// value, which is 2 units with the default.
	/// </summary>
	private float overTakingDistance = 1f;

    /// <summary>
    /// Length of the pause at a gear's top speed before the next gear engages. During this pause
    /// speed is held and UpdateRPM slides the RPM toward the next gear.
    /// </summary>
    public float changeGearTime;
    public string carName;
	public GameObject carBody;

    public GameObject lightsFront;
    public GameObject lightsBack;
    public GameObject singalRed;
    public GameObject signalBlue;
    public GameObject explosive;

    public Renderer bodyRenderer;
    public Renderer glassRenderer;
    public Material nightGlassMaterial;

    public bool special;

    [System.NonSerialized]
    public int overTakedCurrent = 0;
    [System.NonSerialized]
    public int overTaked = 0;
    [System.NonSerialized]
    public bool autoAcceleration;
    [System.NonSerialized]
    public bool isThrottleOn = false;
    [System.NonSerialized]
    public bool isBrakesOn = false;
    [System.NonSerialized]
    public bool tiltSteering;
    [System.NonSerialized]
    public bool turnToZero = false;
    [System.NonSerialized]
    public bool hornLoop = false;
    [System.NonSerialized]
    public float maxCombo = 0f;
    [System.NonSerialized]
    public float maxSpeedInGame = 0f;
    [System.NonSerialized]
    public float overTakedOver130 = 0f;
    [System.NonSerialized]
    public float overTakedOver170 = 0f;
    [System.NonSerialized]
    public float overTakedOver210 = 0f;

    /// <summary>
    /// Zero-based index into gears; GetCurrentGear reports it as one-based.
    /// </summary>
    private int gearIndex;
    /// <summary>
    /// Seconds since braking began, capped at brakeController.timeToMax so the brake curve is read
    /// between 0 and 1.
    /// </summary>
    private float brakeTime;
    /// <summary>
    /// Countdown of the gear-shift pause. A positive value means a shift is in progress.
    /// </summary>
    private float gearTime;
    private bool overTaking = false;
    private TrafficCar overTakingCar;
    /// <summary>
    /// Combo window countdown. It is set to ResetT after each overtake, and the combo ends when it
    /// runs out.
    /// </summary>
    private float overTakingTime;
    private GyroControl gyro;
    private float policeSignalsTime = 0f;
    private bool accelerating = false;
    private bool braking = false;
    private bool sharpTurn = false;
	/// <summary>
	/// Normalised position (0 to 1) on the current gear's curve. GetCurrentSpeed maps it to an
	/// absolute speed inside the gear's band.
	/// </summary>
	private float currentAccelerationTime = 0f;
	private bool show = true;

	/// <summary>
	/// Bonus value
	/// </summary>
	private static int NearMissY = 150, NearMissU = 150, NearMissJ = 1;
	/// <summary>
	/// Overtake score is base + step * (combo - offset): oncoming cars use the OverTake trio and
	/// same-direction cars the NearMiss trio. With the defaults, a third same-direction overtake in
	/// a combo scores 150 + 150 * 2 = 450 before the NearMissScore multiplier.
	/// </summary>
	private static int OverTakeO = 400, OverTakeP = 400, OverTakeA = 1;
    /// <summary>
    /// Seconds the combo stays open after an overtake.
    /// </summary>
    private static float ResetT = 5f;

    /// <summary>
    /// Per-car multipliers, overwritten in GetValuesFromTSV. Only NearMissScore is applied in this
    /// class, scaling overtake scores.
    /// </summary>
    public static float NearMissCash = 1f;
    public static float NearMissScore = 1f;
    public static float WrongWayCash = 1f;
    public static float WrongWayScore = 1f;
    public static float SpeedingCash = 1f;
    public static float SpeedingScore = 1f;


    /// <summary>
    /// Tilt input below this magnitude counts as zero steering. Larger input is rescaled in Update.
    /// </summary>
    public static float deadZone = 0.05f;

	public static int carID;

	/// <summary>
	/// Backing field for LifeAmount. Writing the property rather than this field also refreshes the
	/// UI.
	/// </summary>
	public static int Life_amount;

    public int GetCurrentGear()
    {
        return gearIndex + 1;
    }

	/// <summary>
	/// While removingTrafficCar is set, Update keeps the player at this x offset from removingCar
	/// and matches its speed, until RestartCar clears the flag.
	/// </summary>
	float removingCarOffsetX;

	bool removingTrafficCar;

	private TrafficCar removingCar;

	/// <summary>
	/// Casts 40 units along world +x (the driving direction) from the car's centre, hitting only
	/// colliders on the player's own layer. Any traffic car hit is asked to change track. Update
	/// calls this every moving frame while hornLoop is on.
	/// </summary>
	public void Horn()
	{
		Vector3 pos = carCollider.bounds.center;
		Ray ray = new Ray(pos, Vector3.right);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 40, 1<<gameObject.layer))
		{
			if(hit.collider.gameObject.GetComponent<TrafficCar>())
			{
				hit.collider.gameObject.GetComponent<TrafficCar>().TryChangeTrack();
			}
		}
	}

	void Start(){
		EngineSoundController.instance.StartEngine (1000);		//engine starting sound

		barierCollision = BarierCollision.none;

        // Headlights start on only in the night city scene. Blink reapplies the same rule after
        // each blink sequence.
        if (Global.sceneType == Global.SceneType.night_city)
            lightsFront.SetActive(true);

		GetValuesFromTSV ();
    }

	/// <summary>
	/// In daily races, only the per-miss cash reward is loaded, and the scoring, lives and
	/// multipliers keep their previous values. Otherwise the bonus constants and the current car's
	/// multipliers are loaded. Lives and the heart display are used only in two_line and normal
	/// modes.
	/// </summary>
	public static void GetValuesFromTSV()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race) {
			Global.dailyReward = TSVManager.instance.CashNearMiss;
			return;
		}

		NearMissY = TSVManager.instance.NearMissY;
		NearMissU = TSVManager.instance.NearMissU;
		NearMissJ = TSVManager.instance.NearMissJ;
		OverTakeO = TSVManager.instance.OverTakeO;
		OverTakeP = TSVManager.instance.OverTakeP;
		OverTakeA = TSVManager.instance.OverTakeA;
		ResetT = TSVManager.instance.ResetT;
		if (Global.playModeType == Global.PlayModeType.two_line || Global.playModeType == Global.PlayModeType.normal) {
			// Goes through the LifeAmount setter so the UI is updated. The loss flag is computed
			// against the previous value.
			LifeAmount = GarageController.CurrentCarInfo.totalLives;
			GameInterface.instance.heartBits.transform.parent.gameObject.SetActive (true);
		} else
			GameInterface.instance.heartBits.transform.parent.gameObject.SetActive (false);
		
		NearMissCash = TSVManager.instance.GetCarNearMissCash (carID);
        NearMissScore = GarageController.CurrentCarInfo.nearMissBonus;
        WrongWayCash = TSVManager.instance.GetCarWrongWayCash (carID);
        WrongWayScore = GarageController.CurrentCarInfo.wrongWayBonus;
        SpeedingCash = TSVManager.instance.GetCarSpeedingCash (carID);
		SpeedingScore = GarageController.CurrentCarInfo.speedingBonus;
	}

    /// <summary>
    /// Resyncs the curve position to the present speed. Without this, the curve would restart from
    /// t = 0 and snap the speed down to the gear's minimum.
    /// </summary>
    void StartAcceleration()
    {
        accelerating = true;
		currentAccelerationTime = GetCurrentAccelerationTime ();
	}

    /// <summary>
    /// Walks from the current gear down to the first one whose band contains currentSpeed, then
    /// resyncs the curve position for it. If no band matches, gearIndex and the curve position stay
    /// as they were. Example with bands 0-60 and 60-120: 100 scaled by 0.7 gives 70 and the car
    /// stays in the second gear; a further hit gives 49 and it drops to the first.
    /// </summary>
    void UpdateGear()
    {
        for (int i = gearIndex; i >= 0; i--)
        {
            if (currentSpeed >= gears[i].minVel && currentSpeed <= gears[i].maxVel)
            {
                gearIndex = i;
				currentAccelerationTime = GetCurrentAccelerationTime ();
                break;
			}
        }
    }

    /// <summary>
    /// Gives an RPM for the engine sound. Normally it is interpolated across the gear's RPM range
    /// by how far the speed is through the band, capped at the top: band 60-120, RPM 1000-5000,
    /// speed 90 gives 3000. During a shift, gearTime runs from changeGearTime to 0, so the RPM
    /// slides from this gear's maxRPM to the next gear's minRPM.
    /// </summary>
    void UpdateRPM()
    {
        float rpm;
        if (gearTime <= 0)
        {
            var bandFraction = (currentSpeed - gears[gearIndex].minVel) / (gears[gearIndex].maxVel - gears[gearIndex].minVel);
            if (bandFraction > 1)
                bandFraction = 1;
            rpm = (gears[gearIndex].maxRPM - gears[gearIndex].minRPM) * bandFraction + gears[gearIndex].minRPM;
        }
        else
        {
            // gearIndex + 1 is in range here because Update sets gearTime only when gearIndex is
            // below the last gear.
            rpm = gears[gearIndex + 1].minRPM + (gears[gearIndex].maxRPM - gears[gearIndex + 1].minRPM) * (gearTime / changeGearTime);
        }
        EngineSoundController.instance.SetRPM(rpm);
    }

    void StopAcceleration()
    {
        accelerating = false;
    }

    /// <summary>
    /// Resets brakeTime so the deceleration always starts from the beginning of the brake curve.
    /// </summary>
    void StartBraking()
    {
        brakeTime = 0f;
        braking = true;
        lightsBack.SetActive(true);
        SoundManager.instance.PlayBrakeSound();
    }

    void StopBraking()
    {
        // Braking may have left the speed in a lower band. UpdateGear reselects the gear and
        // resyncs the curve before acceleration can resume.
        UpdateGear();
        braking = false;
        lightsBack.SetActive(false);
    }

    /// <summary>
    /// Numerically inverts the gear curve by stepping t by 0.001 and returning the first t whose
    /// mapped speed reaches currentSpeed. A linear curve on band 60-120 at speed 90 returns about
    /// 0.5. If the curve never reaches the speed, it returns 0, and each call evaluates the curve
    /// up to about a thousand times.
    /// </summary>
    float GetCurrentAccelerationTime()
    {
        for (float t = 0f; t <= 1f; t += 0.001f)
        {
			if (gears[gearIndex].curve.Evaluate(t) * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel >= currentSpeed)
			{
					return t;
			}
        }
        return 0;
    }

    /// <summary>
    /// Returns the next frame's speed. While braking, the brake curve at brakeTime / timeToMax
    /// gives a deceleration between minVel and maxVel per second: a curve value of 0.5 with 20-60
    /// subtracts 40 per second, about 0.67 per frame at 60 fps.
    /// </summary>
    float GetCurrentSpeed()
    {
        if (braking)
        {
            var brakeCurveValue = brakeController.curve.Evaluate(brakeTime / brakeController.timeToMax);
            var brakeDeceleration = brakeCurveValue * (brakeController.maxVel - brakeController.minVel) + brakeController.minVel;
            return currentSpeed - brakeDeceleration * Time.deltaTime;
        }
        if (accelerating)
        {
			currentAccelerationTime += Time.deltaTime / gears[gearIndex].timeToMax;
			float curveValue = gears[gearIndex].curve.Evaluate (currentAccelerationTime);
			// While accelerating, the result is an absolute speed read from the curve, not a
			// change added to currentSpeed. This is why currentAccelerationTime must be resynced
			// with GetCurrentAccelerationTime whenever speed changes from outside the curve.
			return curveValue * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel;
        }
        // Coasting loses one speed unit per second.
        return currentSpeed - Time.deltaTime;
    }

    /// <summary>
    /// Detects overtakes in two phases. First it finds a traffic car the player is drawing level
    /// with. Then, on a later frame, it confirms the player's rear has passed that car's front and
    /// awards score. Below speed 100, any tracking and the combo are dropped.
    /// </summary>
    void CheckCloseOverTake()
    {
        if (currentSpeed < 100)
        {
            overTaking = false;
            overTakingTime = 0f;
            overTakedCurrent = 0;
            return;
        }

        // The combo window runs out here. The finished combo is recorded in maxCombo before being
        // cleared.
        if (overTakingTime > 0)
        {
            overTakingTime -= Time.deltaTime;
            if (overTakingTime < 0)
            {
                if (overTakedCurrent > maxCombo)
                    maxCombo = overTakedCurrent;
                overTakedCurrent = 0;
                GameInterface.instance.SetComboCount(overTakedCurrent);
            }
        }

        if (!overTaking)
        {
            // The last matching car in the scan wins, and the scan runs every frame until a
            // candidate is found.
            GameObject[] cars = GameObject.FindGameObjectsWithTag("TrafficCar");
            for (int i = 0; i < cars.Length; i++)
            {
                TrafficCar currCar = cars[i].GetComponent<TrafficCar>();
                if (currCar != null)
                {
					// World x is the driving direction and z is across the lanes. The player's
					// front must lie inside the traffic car's length along x.
					if (carCollider.bounds.max.x > currCar.carCollider.bounds.min.x )
                    {
						if (carCollider.bounds.max.x < currCar.carCollider.bounds.max.x)
                        {
							var backCloseDistance = Mathf.Abs(carCollider.bounds.min.z - currCar.carCollider.bounds.max.z);
							var frontCloseDistance = Mathf.Abs(carCollider.bounds.max.z - currCar.carCollider.bounds.min.z);
							// The smaller of the two z gaps between facing sides is the
							// side-to-side distance between the cars.
							var closeDistance = backCloseDistance < frontCloseDistance ? backCloseDistance : frontCloseDistance;
							if (closeDistance < overTakingDistance * 2)
                            {
								overTakingCar = currCar;
								overTaking = true;
							}
						}
					}
				}
			}
		}
		else
		{
			if (overTakingCar != null)
            {
				// The overtake completes once the player's rear bound has moved past the traffic
				// car's front bound along x.
				if (carCollider.bounds.min.x > overTakingCar.carCollider.bounds.max.x)
                {
                    overTakedCurrent ++;
                    // The combo counter is shown only from the second overtake onward.
                    if (overTakedCurrent > 1)
                        GameInterface.instance.SetComboCount(overTakedCurrent);
                    overTaked++;
									if (currentSpeed >= 210) {
										overTakedOver210++;	
										overTakedOver170++;
										overTakedOver130++;
									}
									else if (currentSpeed >= 170) {
										overTakedOver170++;
										overTakedOver130++;
									} else if (currentSpeed >= 130) {
										overTakedOver130++;
									}
                    SoundManager.instance.PlayOvertakeSound();
					if (Global.playModeType != Global.PlayModeType.daily_race) {
						int score = 0;
						// Oncoming (backward) cars use the OverTake values, others the NearMiss
						// values. A second oncoming overtake with defaults scores 400 + 400 * 1 =
						// 800.
						if (overTakingCar.backward)
							score = OverTakeO + OverTakeP * (overTakedCurrent - OverTakeA);
						else
							score = NearMissY + NearMissU * (overTakedCurrent - NearMissJ);
						score = Mathf.RoundToInt (score * NearMissScore);
						GameInterface.instance.ShowFloatingText (GameController.instance.carCamera.GetComponent<Camera> ().WorldToScreenPoint (transform.position), score);
						GameController.instance.AddScore (score);
					} else {
						// Daily races show a cash reward instead of adding score, doubled when the
						// doubleMoney preference is 1.
						int reward = Global.dailyReward;
						if (PlayerPrefs.GetInt("doubleMoney", 0) == 1)
							reward *= 2; // double
						GameInterface.instance.ShowFloatingText (GameController.instance.carCamera.GetComponent<Camera> ().WorldToScreenPoint (transform.position), reward, false);
					}
                    overTaking = false;
                    // Tracking ends and the combo window reopens for ResetT seconds.
                    overTakingTime = ResetT;
                    return;
                }
            }
            // Also catches a tracked car that Unity has destroyed, which compares equal to null.
            if (overTakingCar == null)
                overTaking = false;
        }
    }

    void Awake()
    {
        // The car never starts below the first gear's minimum, and braking or coasting later hold
        // it there too.
        currentSpeed = gears[0].minVel;
        autoAcceleration = PlayerPrefs.GetInt("acceleration", 0) == 1;
        // The steering preference at its default of 0 means tilt steering. The acceleration
        // preference must be 1 for auto-acceleration.
        tiltSteering = PlayerPrefs.GetInt("steering", 0) == 0;
        maxSpeed = gears[gears.Length - 1].maxVel;
        gyro = GyroControl.Instance;
    }
	
    /// <summary>
    /// Handles a hit that does not end the run. In modes other than two_line and normal, a restart
    /// happens only when the cars overlap across lanes and the player's front is within the first
    /// tenth of the traffic car's length, a rear-end hit. Any other hit just costs speed. In
    /// two_line and normal modes every call restarts.
    /// </summary>
    void CarCollision(TrafficCar trafficCar)
    {
		if(trafficCar == null)
		{
			return;
		}

		// Stops a car that has been hit from being scored as an overtake.
		if(overTakingCar == trafficCar)
		{
			overTakingCar = null;
		}

		bool restart;
		if(Global.playModeType != Global.PlayModeType.two_line && Global.playModeType != Global.PlayModeType.normal)
		{
			if(carCollider.bounds.min.z < trafficCar.carCollider.bounds.max.z &&
				trafficCar.carCollider.bounds.min.z < carCollider.bounds.max.z)
			{
				restart = carCollider.bounds.max.x < trafficCar.carCollider.bounds.min.x + trafficCar.carCollider.bounds.size.x / 10;
			}
			else
			{
				restart = false;
			}
		}
		else
		{
			restart = true;
		}

		if(restart)
		{
			removingTrafficCar = true;
			// Saves the offset along x so Update can keep the player trailing the removed car
			// until RestartCar runs one second later.
			removingCarOffsetX = trafficCar.transform.position.x - transform.position.x;
			removingCar = trafficCar;
			Invoke ("RestartCar", 1);
			trafficCar.RemoveCar (true);
		}
		else
		{
			// A glancing hit keeps 70% of the speed, so 100 becomes 70, and the gear is reselected
			// to match.
			currentSpeed *= 0.7f;
			UpdateGear();
			trafficCar.RemoveCar (true);
		}
        
    }

    /// <summary>
    /// The setter passes whether the new value is lower to the UI. It notifies on every assignment,
    /// including one that leaves the value unchanged.
    /// </summary>
    public static int LifeAmount
    {
        get
        {
            return Life_amount;
        }
        set
        {
            bool lost = Life_amount > value;
            Life_amount = value;
            GameInterface.instance.UpdateLifes(lost);
        }
    }


    void CarCrash(TrafficCar trafficCar)
    {
        GameController.instance.crashes++;

		// With more than one life left, a crash costs a life and is then handled as a non-fatal
		// collision.
		if (LifeAmount > 1)
		{
			LifeAmount--;
			CarCollision (trafficCar);
			return;
		}

		if(overTakingCar == trafficCar)
		{
			overTakingCar = null;
		}

		// In normal and two_line modes the run ends with explosions on both cars and a revive
		// window one second later. Other modes blink and destroy the traffic car and restart the
		// player after one second.
		if (Global.playModeType == Global.PlayModeType.normal || Global.playModeType == Global.PlayModeType.two_line)
        {
            GameController.instance.gameOver = true;
            SoundManager.instance.StopHornSound();
            PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
            var explosiveObj = Instantiate(explosive);
            var explosivePos = gameObject.transform.position;
            // Each explosion sits at 75% of its car's collider height and is shifted back along x
            // by 40% of that collider's length.
            explosivePos.y = carCollider.bounds.max.y * 0.75f;
            explosivePos.x -= carCollider.bounds.size.x * 0.4f;
            explosiveObj.transform.position = explosivePos;

            explosiveObj = Instantiate(explosive);
            explosivePos = trafficCar.gameObject.transform.position;
            explosivePos.y = trafficCar.carCollider.bounds.max.y * 0.75f;
            explosivePos.x -= trafficCar.carCollider.bounds.size.x * 0.4f;
            explosiveObj.transform.position = explosivePos;
            // Parenting the second explosion to the traffic car makes it move with that car as it
            // jumps.
            explosiveObj.transform.parent = trafficCar.transform;


            trafficCar.BlackOut();
            trafficCar.Jump(3);

            var shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
            shake.StartShake(0.013f, 0f);
            GameController.instance.carCamera.speed = 30f;
            GameInterface.instance.Invoke("OpenReviveWindow", 1);
        }
        else
        {
            GameController.instance.carResetting = true;
            trafficCar.Invoke("Blink", 0);
            Invoke("RestartCar", 1);
            Destroy(trafficCar.gameObject, 1);
            // The camera takes the crash speed here, before currentSpeed is zeroed below, so this
            // order matters.
            GameController.instance.carCamera.speed = currentSpeed;
        }

        turnValue = 0f;
        currentSpeed = 0f;
        SoundManager.instance.PlayCrashSound();
		EngineSoundController.instance.StopEngine ();
    }

    void ResetTime()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Chooses the response to hitting traffic. Oncoming cars always crash. Same-direction cars
    /// below 60 only collide, and from 80 they crash. Between 60 and 80, a hit crashes only when
    /// the throttle is held (and not overridden by auto-acceleration with brakes) while steering
    /// beyond ±0.25: at speed 70, throttle on and turn 0.4, the car crashes.
    /// </summary>
    void OnCollisionEnter(Collision incomingCollision)
    {
        string colliderTag = incomingCollision.collider.tag;
        if (colliderTag.Contains("TrafficCar"))
        {
            TrafficCar trafficCar = incomingCollision.gameObject.GetComponent<TrafficCar>();
            if (trafficCar == null)
                return;

            // Hitting any car other than the one being followed ends the follow.
            if (trafficCar != removingCar)
            {
                removingTrafficCar = false;
            }
            if (trafficCar.backward)
            {
                CarCrash(trafficCar);
            }
            else if (currentSpeed < 60f)
            {
                CarCollision(trafficCar);
            }
            else if (currentSpeed < 80)
            {
                if (isThrottleOn == false || (autoAcceleration == true && isBrakesOn == true))
                    CarCollision(trafficCar);
                else
                {
                    if (turnValue < -0.25 || turnValue > 0.25)
						{
                        CarCrash(trafficCar);
						}
                    else
                        CarCollision(trafficCar);
                }
            }
            else
                CarCrash(trafficCar);
        }
    }

    void SharpTurn()
    {
        sharpTurn = true;
        SoundManager.instance.PlaySharpTurnSound();
    }

    /// <summary>
    /// Runs the per-frame order: steering, brake and throttle transitions, then, while moving:
    /// horn, combo expiry, overtake check, speed and gear, following a removed car, barrier
    /// steering block, movement, barrier clamp, wheels, RPM and body tilt. Nothing runs while the
    /// game is over, resetting or paused.
    /// </summary>
    void Update()
    {
        if (GameController.instance.gameOver || GameController.instance.carResetting || GameController.instance.isPaused)
            return;

        if (tiltSteering)
        {
            if (Mathf.Abs(gyro.currentInput) < deadZone)
            {
                turnValue = 0;
            }
            else
            {
                // Outside the dead zone, the magnitude is pulled toward zero by (1 - |input|) *
                // deadZone, which keeps full tilt at 1: with deadZone 0.05, input 0.5 becomes
                // 0.475 and -0.5 becomes -0.475.
                turnValue = gyro.currentInput;
                if (turnValue < 0)
                {
                    turnValue += (1 + gyro.currentInput) * deadZone;
                }
                else if (turnValue > 0)
                {
                    turnValue -= (1 - gyro.currentInput) * deadZone;
                }
            }
        }
        else if (turnToZero)
        {
            // Returns the steering to centre at 3 units per second, so from 0.6 it takes 0.2 s,
            // then clears the flag.
            if (turnValue > 0)
            {
                turnValue -= Time.deltaTime * 3;
                if (turnValue <= 0)
                {
                    turnValue = 0;           
                    turnToZero = false;
                }
            }
            else
            {
                turnValue += Time.deltaTime * 3;
                if (turnValue >= 0)
                {
                    turnValue = 0;
                    turnToZero = false;
                }
            }
        }

        // Acts only on changes of the brake flag, so StartBraking (with its sound) runs once per
        // press.
        if (!braking && isBrakesOn)
        {
            StartBraking();
        }
        else if (braking && !isBrakesOn)
        {
            StopBraking();
        }

        if (!braking)
        {
            // Auto-acceleration is suppressed during the tutorial. While auto-acceleration is on,
            // holding the brake stops the acceleration.
            if (!accelerating && (isThrottleOn || (autoAcceleration && TutorialController.tutorialOn == false)))
            { 
                StartAcceleration();
            }
            else if (accelerating && (!autoAcceleration && !isThrottleOn || (autoAcceleration && isBrakesOn)))
            {
                StopAcceleration();
            }
        }
        else
            if (accelerating)
                StopAcceleration();

        if (isMoving)
        {
            if (hornLoop)
            {
                if (policeSignalsTime <= 0)
                {
                    TogglePoliceSignals();
                    policeSignalsTime += 0.25f;
                }
                else
                    policeSignalsTime -= Time.deltaTime;

                Horn();
            }
            // Once the combo window has expired, this records and clears the combo on every moving
            // frame, before the overtake check.
            if (overTakingTime <= 0)
            {
                if (overTakedCurrent > maxCombo)
                    maxCombo = overTakedCurrent;
                overTakedCurrent = 0;
                GameInterface.instance.SetComboCount(overTakedCurrent);
            }
            CheckCloseOverTake();

            if (braking)
            {
                brakeTime += Time.deltaTime;
                if (brakeTime > brakeController.timeToMax)
                    brakeTime = brakeController.timeToMax;
                currentSpeed = GetCurrentSpeed();
                if (currentSpeed < gears[gearIndex].minVel)
                {
                    // Below the band, the gear drops one step per frame. In the first gear the
                    // speed is held at its minimum, so braking never stops the car.
                    if (gearIndex > 0)
                        gearIndex -= 1;
                    else
                        currentSpeed = gears[gearIndex].minVel;
                }
            }
            else if (accelerating)
            {
                if (gearTime > 0)
                {
                    gearTime -= Time.deltaTime;
                    // When the shift pause ends, the next gear starts from the beginning of its
                    // curve.
                    if (gearTime <= 0 && currentSpeed >= gears[gearIndex].maxVel)
                    {
                        gearIndex++;
						currentAccelerationTime = 0;
					}
                }
                else
                {
                    currentSpeed = GetCurrentSpeed();
                    if (currentSpeed >= gears[gearIndex].maxVel)
                    {
                        // Speed is clamped to the band top. In the last gear no shift starts, so
                        // the speed stays at maxSpeed.
                        currentSpeed = gears[gearIndex].maxVel;
                        if (gearIndex < gears.Length - 1)
                            gearTime = changeGearTime;
                    }
                }
                if (currentSpeed > maxSpeedInGame)
                    maxSpeedInGame = currentSpeed;
            }
            else
            {
                currentSpeed = GetCurrentSpeed();
                if (currentSpeed < gears[gearIndex].minVel)
                {
                    if (gearIndex > 0)
                        gearIndex -= 1;
                    else
                        currentSpeed = gears[gearIndex].minVel;
                }
            }

			if(removingTrafficCar)
			{
				if(removingCar != null)
				{
					// While following a removed car, the player copies that car's speed and x
					// position, overriding the speed computed above.
					currentSpeed = removingCar.currentSpeed;
					transform.position = new Vector3(removingCar.transform.position.x - removingCarOffsetX, transform.position.y, transform.position.z);
				}
				else
				{
					removingTrafficCar = false;
				}
			}

            // Against a barrier, steering toward it is cancelled while steering away is allowed.
            if (barierCollision == BarierCollision.right && turnValue > 0)
            {
                turnValue = 0;
            }
            else if (barierCollision == BarierCollision.left && turnValue < 0)
            {
                turnValue = 0;
            }

            // Sharp-turn sound hysteresis, above speed 100 only: it fires when steering passes 0.8
            // and can fire again only after steering drops to 0.2 or below.
            if (currentSpeed > 100f)
            {
                if (!sharpTurn)
                {
                    if (Mathf.Abs(turnValue) > 0.8f)
                        SharpTurn();
                }
                else
                {
                    if (Mathf.Abs(turnValue) <= 0.2f)
                        sharpTurn = false;
                }
            }
            else
                sharpTurn = false;

			transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));
			if(!IsInvoking("RestartCar"))
            	transform.rotation = Quaternion.Euler(transform.rotation.x, turnValue * turnSpeed + (backward ? 270 : 90), transform.rotation.z);
            // The barrier margin is 10% of the collider's x size, so 0.2 for a 2-unit collider.
            // From the comparisons below, track 0's leftLine is the high-z edge and the last
            // track's rightLine is the low-z edge.
            float borderClose = 0.1f;
            if (barierCollision == BarierCollision.none)
            {
                // Crossing an edge snaps the car back inside the margin, keeps 80% of the speed,
                // plays the collision sound and enters the pinned state.
                if (transform.position.z + carCollider.bounds.size.x * borderClose >= GameController.instance.tracks[0].leftLine.transform.position.z)
                {
                    Vector3 pos = transform.position;
                    pos.z = GameController.instance.tracks[0].leftLine.transform.position.z - carCollider.bounds.size.x * borderClose;
                    transform.position = pos;
                    currentSpeed *= 0.8f;
                    UpdateGear();
                    if (barierCollision == BarierCollision.none)
                        SoundManager.instance.PlayCollisionSound();
                    barierCollision = BarierCollision.left;
                }
                else if (transform.position.z - carCollider.bounds.size.x * borderClose <= GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z)
                {
                    Vector3 pos = transform.position;
                    pos.z = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * borderClose;
                    transform.position = pos;
                    currentSpeed *= 0.8f;
                    UpdateGear();
                    if (barierCollision == BarierCollision.none)
                        SoundManager.instance.PlayCollisionSound();
                    barierCollision = BarierCollision.right;
                }
            }
            else if (barierCollision == BarierCollision.left)
            {
                // The left pin is released once the car is 0.4 units inside the edge. Until then
                // it is re-pinned whenever steering is not pointing away.
                if (transform.position.z + carCollider.bounds.size.x * borderClose < GameController.instance.tracks[0].leftLine.transform.position.z - 0.4f)
                    barierCollision = BarierCollision.none;
                else if (turnValue <= 0)
                {
                    Vector3 pos = transform.position;
                    pos.z = GameController.instance.tracks[0].leftLine.transform.position.z - carCollider.bounds.size.x * borderClose;
                    transform.position = pos;
                }
            }
            else
            {
                if (transform.position.z - carCollider.bounds.size.x * borderClose > GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 0.4f)
                    barierCollision = BarierCollision.none;
                else if (turnValue >= 0)
                {
                    Vector3 pos = transform.position;
                    pos.z = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * borderClose;
                    transform.position = pos;
                }
            }

            foreach (var wheel in wheelObjs)
            {
				if (wheel == null)
					continue;
                // wheelRotate selects whether wheels spin about their local x or z axis.
                if (!wheelRotate)
                    wheel.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
                else
                    wheel.Rotate(0, 0, wheelSpeed * Time.deltaTime);
            }
            UpdateRPM();
            RotateCar();
            if (currentSpeed > 100f)
                GameInterface.instance.ShowOver100Popup();
        }
    }

    public void ShowPoliceSignals()
    {
        // Red goes on here and policeSignalsTime starts at 0.25, so Update's toggling alternates
        // red and blue when blue starts off, as HidePoliceSignals leaves it.
        hornLoop = true;
        singalRed.SetActive(true);
        policeSignalsTime = 0.25f;
    }

    public void HidePoliceSignals()
    {
        hornLoop = false;
        singalRed.SetActive(false);
        signalBlue.SetActive(false);
    }

    void TogglePoliceSignals()
    {
        singalRed.SetActive(!singalRed.activeSelf);
        signalBlue.SetActive(!signalBlue.activeSelf);
    }

    /// <summary>
    /// Tilts only the body model. Pitch moves toward +maxRotFB while braking, toward -maxRotFB
    /// while driving forward outside a shift, and otherwise eases back at 70% of the rate. Roll
    /// follows steering, limited by speed / 100 capped at 1: at speed 50 with maxRotLR 4, the body
    /// rolls at most 2 degrees.
    /// </summary>
    void RotateCar()
    {
        if (isBrakesOn)
        {
            var rot = carBody.transform.localEulerAngles;
            // localEulerAngles reports 0 to 360, so -2 comes back as 358. Shifting to -180..180
            // lets the limits compare correctly.
            if (rot.x > 180f) rot.x -= 360;
            rot.x += Time.deltaTime* maxRotFB / rotTimeB;
            if (rot.x > maxRotFB) rot.x = maxRotFB;
            carBody.transform.localEulerAngles = rot;
        }
        else
        {
            if ((isThrottleOn || autoAcceleration) && gearTime <= 0)
            {

                var rot = carBody.transform.localEulerAngles;
                if (rot.x > 180f) rot.x -= 360;
                rot.x -= Time.deltaTime * maxRotFB / rotTimeF;
                if (rot.x < -maxRotFB) rot.x = -maxRotFB;
                carBody.transform.localEulerAngles = rot;
            }
            else
            {
                var rot = carBody.transform.localEulerAngles;
                if (rot.x > 180f) rot.x -= 360;
                if (rot.x < 0f)
                {
                    rot.x += Time.deltaTime * maxRotFB / rotTimeF * 0.7f;
                    if (rot.x > 0) rot.x = 0;
                }
                else if (rot.x > 0f)
                {
                    rot.x -= Time.deltaTime * maxRotFB / rotTimeB * 0.7f;
                    if (rot.x < 0) rot.x = 0;
                }
                carBody.transform.localEulerAngles = rot;
            }
        }

        if (Mathf.Abs(turnValue) > 0.1f)
        {
            var rollLimit = currentSpeed / 100f;
            if (rollLimit > 1f)
                rollLimit = 1f;
            var rot = carBody.transform.localEulerAngles;
            if (rot.z > 180f) rot.z -= 360f;

            if (turnValue > 0.1f)
            {
                rot.z -= Time.deltaTime * turnValue * maxRotLR / rotTimeLR;
                if (rot.z < -maxRotLR * rollLimit) rot.z = -maxRotLR * rollLimit;
            }
            else if (turnValue < -0.1f)
            {
                rot.z -= Time.deltaTime * turnValue * maxRotLR / rotTimeLR;
                if (rot.z > maxRotLR * rollLimit) rot.z = maxRotLR * rollLimit;
            }
            carBody.transform.localEulerAngles = rot;
        }
        else
        {
            var carRot = transform.localEulerAngles;
            var rot = carBody.transform.localEulerAngles;
            if (rot.z > 180f) rot.z -= 360f;
            if (rot.z < 0)
            {
                rot.z += Time.deltaTime * maxRotLR / rotTimeLR * 0.7f;
                if (rot.z > 0) rot.z = 0;
            }
            else if (rot.z > 0)
            {
                rot.z -= Time.deltaTime * maxRotLR / rotTimeLR * 0.7f;
                if (rot.z < 0) rot.z = 0;
            }

            // carRot is a copy of the car's rotation that is never written back, so only the roll of
            // the body returns to centre here.
            if (carRot.y < 90)
            {
                carRot.y += Time.deltaTime * maxCarRot / rotTimeLR * 0.7f;
                if (carRot.y > 90) carRot.y = 90;
            }
            else if (carRot.y > 90)
            {
                carRot.y -= Time.deltaTime * maxCarRot / rotTimeLR * 0.7f;
                if (carRot.y < 90) carRot.y = 90;

            }
            carBody.transform.localEulerAngles = rot;
        }
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Places the car behind the camera by cameraDelta.x at y = 0 and z = 0, back in the first
    /// gear, blinking, with its collider enabled. Clearing carResetting lets Update run again.
    /// </summary>
    void RestartCar()
    {
        gameObject.transform.position = new Vector3(GameController.instance.carCamera.transform.position.x - GameController.instance.carCamera.cameraDelta.x, 0, 0);
        currentSpeed = gears[0].minVel;
        gearIndex = 0;
		currentAccelerationTime = 0;
        blinkCount = 0;
        StartBlinking();
		removingTrafficCar = false;
		GameController.instance.playerObj.carCollider.enabled = true;
        GameController.instance.carResetting = false;
		EngineSoundController.instance.StartEngine (1000);
    }

    void StartCar()
    {
        gameObject.SetActive(true);
    }

    public void StartBlinking()
    {
        show = true;
        blinkCount = 0;
        Blink();
    }

    int blinkCount = 0;

    /// <summary>
    /// Each call flips the visibility of every child. Calls 1 to 7 reschedule themselves every 0.2
    /// s with the collider as a trigger, so there are no physics hits for about 1.4 s. Call 8 makes
    /// everything visible, restores a solid collider and resets the lights. Since show starts true,
    /// the first call hides the car.
    /// </summary>
    void Blink()
    {
        show = !show;
        blinkCount += 1;
        if (blinkCount < 8)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(show);
            }

			carCollider.isTrigger = true;
            Invoke("Blink", .2f);
        }
        else
        {
			carCollider.isTrigger = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }

            lightsBack.SetActive(false);
            lightsFront.SetActive(Global.sceneType == Global.SceneType.night_city);
        }
    }

    public void ChangeDecal(int decalIndex, int decalColorIndex)
    {
        // Reads the decal and its colour from the entry for the static carID and sets the _Decal
        // and _DecalColor properties on the body material.
        bodyRenderer.material.SetTexture("_Decal", CarsData.instance.cars[carID].decals[decalIndex].DecalTexture);
        bodyRenderer.material.SetColor("_DecalColor", CarsData.instance.cars[carID].decalsColors[decalColorIndex]);
    }

	[System.Serializable]
	public class Gear
	{
		public float acceleration;
		public float minVel;
		public float maxVel;
		public float timeToMax;
		public AnimationCurve curve;
		public float minRPM = 1000;
		public float maxRPM = 5000;
			
		/// <summary>
		/// Copies each field. The AnimationCurve is assigned by reference, so the copy shares the
		/// same curve object.
		/// </summary>
		public Gear Duplicate()
		{
			return new Gear
			{
				acceleration = this.acceleration,
				minVel = this.minVel,
				maxVel = this.maxVel,
				timeToMax = this.timeToMax,
				curve = this.curve,
				minRPM = this.minRPM,
				maxRPM = this.maxRPM
			};
		}
	}

	[System.Serializable]
	public class BreakController
	{
		public float timeToMax;
		public float minVel;
		public float maxVel;
		public AnimationCurve curve;

		public BreakController Duplicate()
		{
			return new BreakController
			{
				minVel = this.minVel,
				maxVel = this.maxVel,
				timeToMax = this.timeToMax,
				curve = this.curve
			};
		}
	}

}
