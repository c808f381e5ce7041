/*
 * Drives the game through its menus and race scenes with xUnit tests: tapping named buttons,
 * holding controls, touching, tilting and advancing simulated time, then checking scene names,
 * player car state, score, crashes, lives and on-screen text. Most tests get the player's car from
 * Race with a play mode, set its speed or input, and place traffic with the Traffic helper
 * relative to that car. Player prefs written before Race or Boot set the steering mode, unlocked
 * cars, lives and upgrades for that run. Each assertion follows a Run, RunUntil or Step, so the
 * game has had frames to react.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	/// <summary>
	/// A traffic car from the spawn path, its centre ahead of the player's along the road.
	/// </summary>
	private static TrafficCar Traffic(float ahead, int lane, float speed, bool backward = false)
	{
		GameController game = GameController.instance;
		// A positive ahead places the car in front along x, and z is the chosen lane's centre, so
		// a call such as Traffic(3f, 2, 50f) puts a car 3 units ahead, centred in lane 2.
		TrafficCar car = CreationHelper.Spawn<TrafficCar>("Traffic/Sedan", new Vector3(game.playerObj.transform.position.x + ahead, 0f, game.tracks[lane].Center()));
		car.track = lane;
		car.currentSpeed = speed;
		// A backward car drives against the player's direction, as the two-way spawn test checks
		// by comparing track and backward.
		car.backward = backward;
		return car;
	}

	[Fact]
	public void StartingARaceFromTheMenuLoadsTheRaceSceneWithTheChosenCar()
	{
		// The private static firstTime field has no public setter, so it is cleared by reflection;
		// null is the target because the field is static.
		typeof(MenuController).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PlayerPrefs.SetInt("gpsLogin", 1);
		PlayerPrefs.SetInt("car_Sedan_available", 1);
		Boot();
		// These waits give the menu time to settle before the next tap, so the buttons tapped
		// after them can respond.
		StandIn.Run(0.5f);
		Tap("ButtonPlay");
		StandIn.Run(1.2f);
		Tap("ButtonNextCar");
		Tap("ButtonGaragePlay");
		Tap("ButtonTwoWay");
		Tap("ButtonDesert");
		StandIn.Step();
		// One step after the map is tapped, the loader scene is current, and the named map scene
		// must follow within a second.
		Assert.Equal("loader_scene", StandIn.LoadedScene);
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "Desert", 1f));
		StandIn.Step();
		Assert.Equal("Sedan", GameController.instance.playerObj.carName);
		// A backward first lane confirms that the two-way choice reached the race.
		Assert.True(GameController.instance.tracks[0].backward);
	}

	[Fact]
	public void EveryMapCanBeRacedAndALockedCarLookedAtIsNotRaced()
	{
		OpenMenu();
		MenuTests.OpenModeSelect();
		Tap("ButtonTwoWay");
		Tap("ButtonSnow");
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "Snow_bis", 3f));

		// Restart runs between sections, so each map is reached from a fresh menu.
		MenuTests.Restart();
		OpenMenu();
		MenuTests.OpenModeSelect();
		Tap("ButtonFreeRide");
		Tap("ButtonFreeRideGo");
		Tap("ButtonNightCity");
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "Hawaii_night", 3f));

		MenuTests.Restart();
		OpenMenu();
		Tap("ButtonPlay");
		StandIn.Run(1.5f);
		Tap("ButtonNextCar");
		Tap("ButtonBack");
		Tap("ButtonDailyQuest");
		Tap("ButtonDailyRace");
		Assert.True(StandIn.RunUntil(() => GameController.instance != null, 3f));
		// The player only looked at the next car and backed out, so the daily race still uses car
		// 1, Compact.
		Assert.Equal(1, PlayerPrefs.GetInt("car"));
		Assert.Equal("Compact", GameController.instance.playerObj.carName);
	}

	[Fact]
	public void GasPedalClimbsThroughTheGearsAndBrakeSlowsDown()
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		Host.Commands.Hold("Gas", 5f);
		Assert.Equal(3, car.GetCurrentGear());
		Assert.True(car.currentSpeed > 100f);
		// The speed text is the speed cut to an integer, followed by " KM/H".
		Assert.Equal((int)car.currentSpeed + " KM/H", Text("SpeedText").text);
		Host.Commands.Hold("Brake", 1f);
		Assert.Equal(1, car.GetCurrentGear());
		Assert.True(car.currentSpeed < 60f);
		Assert.True(GameController.instance.distanceTravelled > 100f);
	}

	[Fact]
	public void TurnButtonsSteerWhenTouchSteeringIsChosen()
	{
		PlayerPrefs.SetInt("steering", 1);
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		float z = car.transform.position.z;
		Host.Commands.Hold("TurnLeft", 1f);
		// TurnLeft moves the car toward positive z.
		Assert.True(car.transform.position.z > z + 0.3f);
	}

	[Fact]
	public void PassingTrafficScoresNearMissesWithACombo()
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		car.currentSpeed = 120f;
		// Lane 2 is beside lane 3, where the crash tests place a car to be hit, and at 120 against
		// 50 the player passes both cars without contact.
		Traffic(3f, 2, 50f);
		Traffic(8f, 2, 50f);
		Assert.True(StandIn.RunUntil(() => car.overTaked == 2, 5f));
		StandIn.Step();
		// NearMissY + NearMissU * (combo - NearMissJ): 150, then 300.
		Assert.Equal("450", Text("ScoreText").text);
		Assert.Equal("COMBO x2", Text("ComboText").text);
	}

	[Fact]
	public void ComboWindowLastsResetTSeconds()
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		car.currentSpeed = 120f;
		Traffic(3f, 2, 50f);
		Assert.True(StandIn.RunUntil(() => car.overTaked == 1, 5f));
		// ResetT is 5: a pass some 4 seconds after the first still adds to the combo.
		StandIn.Run(3f);
		Traffic(3f, 2, 50f);
		Assert.True(StandIn.RunUntil(() => car.overTaked == 2, 5f));
		// 150, then 300 for the second in the combo.
		Assert.Equal(450f, GameController.instance.score);
	}

	[Theory]
	[InlineData(false, 1, 150)]
	[InlineData(true, 1, 400)]
	public void OvertakeScoreUsesTheTsvValuesAndTheCarsBonus(bool oncoming, int bonus, int score)
	{
		PlayerPrefs.SetInt("car_Compact_nearMissBonus", bonus);
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		car.currentSpeed = 120f;
		// An oncoming car drives backward at 20, and passing it scores 400 against 150 for a car
		// going the same way.
		Traffic(3f, 2, oncoming ? 20f : 50f, oncoming);
		StandIn.Run(2f);
		Assert.Equal(score, GameController.instance.score);
	}

	[Fact]
	public void DailyRaceOvertakeGivesCashNotScore()
	{
		PlayerCarControl car = Race(Global.PlayModeType.daily_race);
		car.currentSpeed = 120f;
		Traffic(3f, 2, 50f);
		StandIn.Run(2f);
		Assert.Equal(1, car.overTaked);
		Assert.Equal(0f, GameController.instance.score);
		// In the daily race the pass counts as an overtake but pays 25 daily cash and leaves the
		// score at 0.
		Assert.Equal(25, GameInterface.instance.dailyCash);
	}

	[Theory]
	[InlineData(50f, false, 0f, 0)]
	[InlineData(70f, false, 0.5f, 0)]
	[InlineData(65f, true, 0f, 0)]
	[InlineData(65f, true, 0.5f, 1)]
	[InlineData(90f, false, 0f, 1)]
	public void HitFromBehindBumpsOrCrashesBySpeed(float speed, bool throttle, float tilt, int crashes)
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		if (!throttle)
		{
			car.currentSpeed = speed;
		}
		else
		{
			StandIn.Touch(0, StandIn.ScreenPoint(Host.Commands.Find("Gas")));
			// Holding Gas brings the car up to the test speed instead of setting it directly.
			StandIn.RunUntil(() => car.currentSpeed >= speed, 3f);
		}
		StandIn.Acceleration = new Vector3(tilt, 0f, 0f);
		Traffic(1.65f, 3, 10f);
		StandIn.Run(0.3f);
		Assert.Equal(crashes, GameController.instance.crashes);
	}

	[Fact]
	public void TiltSteersLeftAsFarAsRight()
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		StandIn.Acceleration = new Vector3(-0.5f, 0f, 0f);
		StandIn.Run(0.1f);
		float left = car.turnValue;
		StandIn.Acceleration = new Vector3(0.5f, 0f, 0f);
		StandIn.Run(0.1f);
		// Equal tilts to either side must give turn values of equal size and opposite sign, to
		// three decimals.
		Assert.Equal(-left, car.turnValue, 3);
	}

	[Fact]
	public void BarrierClampsTheCarAndSlowsIt()
	{
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		car.currentSpeed = 100f;
		StandIn.Acceleration = new Vector3(1f, 0f, 0f);
		StandIn.Run(3f);
		// Full right tilt pushes the car toward negative z, and after 3 seconds it rests at the
		// barrier limit and has lost speed.
		Assert.Equal(-3f + 0.16f, car.transform.position.z, 3);
		Assert.True(car.currentSpeed < 80f);
	}

	[Theory]
	[InlineData(Global.PlayModeType.normal, true)]
	[InlineData(Global.PlayModeType.one_line, false)]
	public void LastLifeEndsLivesModesOthersRestartTheCar(Global.PlayModeType mode, bool gameOver)
	{
		PlayerCarControl car = Race(mode);
		car.currentSpeed = 100f;
		Traffic(1.65f, 3, 10f);
		StandIn.Run(0.3f);
		Assert.Equal(gameOver, GameController.instance.gameOver);
		// A crash with no lives left ends the game in normal mode; in one_line mode the car is
		// reset instead.
		Assert.Equal(!gameOver, GameController.instance.carResetting);
		StandIn.Run(1f);
		// During the reset the car's collider is a trigger.
		Assert.Equal(!gameOver, car.carCollider.isTrigger);
	}

	[Fact]
	public void CrashInALivesModeCostsALife()
	{
		PlayerPrefs.SetInt("car_Compact_totalLives", 3);
		PlayerCarControl car = Race(Global.PlayModeType.normal);
		car.currentSpeed = 100f;
		Traffic(1.65f, 3, 10f);
		StandIn.Run(1.5f);
		// With 3 lives set, one crash leaves 2 and the game goes on.
		Assert.Equal(2, PlayerCarControl.LifeAmount);
		Assert.Equal(1, GameController.instance.crashes);
		Assert.False(GameController.instance.gameOver);
		Assert.True(car.carCollider.isTrigger);
	}

	[Fact]
	public void TimedModesEndWhenTheRaceTimeRunsOut()
	{
		Race(Global.PlayModeType.one_line);
		// one_line gives 120 seconds of race time, and running all of it ends the game.
		Assert.Equal(120f, GameController.instance.raceTime, 0);
		StandIn.Run(120f);
		Assert.True(GameController.instance.gameOver);
	}

	[Fact]
	public void DrivingInTheOncomingLanesCountsWrongWayTime()
	{
		PlayerPrefs.SetInt("steering", 1);
		PlayerCarControl car = Race(Global.PlayModeType.two_line);
		car.currentSpeed = 100f;
		Host.Commands.Hold("TurnLeft", 2.5f);
		StandIn.Run(3f);
		// Positive z is the oncoming side, and time spent there is counted.
		Assert.True(car.transform.position.z > 0f);
		Assert.True(GameController.instance.oppositeDirectionTime >= 2f);
	}

	[Theory]
	[InlineData(Global.PlayModeType.one_line, 0)]
	[InlineData(Global.PlayModeType.two_line, 2)]
	public void TrafficSpawnsAheadWithOncomingLanesInTwoWayMode(Global.PlayModeType mode, int oncomingLanes)
	{
		Race(mode, 1f);
		TrafficCar[] cars = Object.FindObjectsOfType<TrafficCar>();
		// TrafficGap 12 at full traffic, up to 80 ahead of the camera.
		Assert.Equal(6, cars.Length);
		Assert.All(cars, c => Assert.Equal(c.track < oncomingLanes, c.backward));
		// A car spawned 12 behind the player should be gone after one step; Unity's overloaded ==
		// reports a destroyed object as null.
		TrafficCar behind = Traffic(-12f, 0, 0f);
		StandIn.Step();
		Assert.True(behind == null);
	}

	[Fact]
	public void PoliceHornMovesTheCarAheadAside()
	{
		PlayerPrefs.SetInt("car", 4);
		PlayerPrefs.SetInt("car_Police_available", 1);
		PlayerCarControl car = Race(Global.PlayModeType.one_line);
		TrafficCar ahead = Traffic(10f, 3, 60f);
		StandIn.Touch(0, StandIn.ScreenPoint(Host.Commands.Find("Horn")));
		StandIn.Run(1.5f);
		Assert.True(car.singalRed.activeSelf || car.signalBlue.activeSelf);
		// The car ahead in lane 3 moves over to lane 2 and is centred there.
		Assert.Equal(2, ahead.track);
		Assert.Equal(GameController.instance.tracks[2].Center(), ahead.transform.position.z, 3);
	}

	[Fact]
	public void GarageUpgradesRaiseTheTopSpeedAndTheBrake()
	{
		PlayerCarControl plain = Race(Global.PlayModeType.one_line);
		float top = plain.gears[plain.gears.Length - 1].maxVel;
		float brake = plain.brakeController.maxVel;
		PlayerPrefs.SetInt("car_Compact_speed", 3);
		PlayerPrefs.SetInt("car_Compact_brake", 3);
		// The cached car data is cleared so the second Race does not reuse the data from the first
		// run.
		CarsData.carsInfo = null;
		PlayerCarControl upgraded = Race(Global.PlayModeType.one_line);
		// Speed level 3 raises the top gear, and with it maxSpeed, by 15 percent; brake level 3
		// raises the brake by 30 percent.
		Assert.Equal(top * 1.15f, upgraded.gears[upgraded.gears.Length - 1].maxVel, 2);
		Assert.Equal(top * 1.15f, upgraded.maxSpeed, 2);
		Assert.Equal(brake * 1.3f, upgraded.brakeController.maxVel, 2);
	}
}
