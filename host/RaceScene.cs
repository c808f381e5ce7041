/*
 * Registers the race scenes and the race and traffic car prefabs, and builds the race scene. The
 * scene holds a four-lane road, a follow camera and touch controls, all wired into GameController,
 * followed by the race screen. Race and traffic cars share one layer and one box collider shape,
 * turned so that the collider's length runs along the road.
 */
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The race scene, registered under the four names MenuController.StartGame loads, and the race
	/// prefabs: one race car per garage car (Race/name), the traffic cars (Traffic/name) and the
	/// explosion. The road runs along +x with its lanes side by side along z.
	/// </summary>
	public static partial class Scenes
	{
		public static readonly string[] RaceScenes = { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" };

		private const int CarLayer = 8;
		private const float LaneWidth = 1.5f;

		private static void RegisterRace()
		{
			// Every race scene name maps to the same Race builder.
			foreach (string name in RaceScenes)
			{
				StandIn.RegisterScene(name, Race);
			}
			// One explosion asset is built here and handed to every race car.
			GameObject explosion = StandIn.BuildAsset(() => Build.Obj("Explosion", null));
			for (int i = 0; i < CarsData.instance.cars.Length; i++)
			{
				// name and topSpeed are declared inside the loop, so each prefab's lambda keeps
				// its own car's values. Capturing i instead would leave every lambda with the
				// value i has after the loop.
				string name = CarsData.instance.cars[i].name;
				float topSpeed = TSVManager.instance.GetVelocityCarsMax(i);
				StandIn.RegisterPrefab("Race/" + name, () => RaceCar(name, topSpeed, explosion));
			}
			StandIn.RegisterPrefab("Traffic/Sedan", () => TrafficCar("Sedan", 1.6f));
			StandIn.RegisterPrefab("Traffic/Van", () => TrafficCar("Van", 1.9f));
			StandIn.RegisterPrefab("Traffic/Truck", () => TrafficCar("Truck", 2.6f));
		}

		private static void Race()
		{
			Camera();
			Build.Obj("TouchManager", null).AddComponent<TouchManager>();
			Build.Obj("EngineSound", null).AddComponent<EngineSoundController>();
			Build.Obj("GyroControl", null).AddComponent<GyroControl>();
			GameObject road = Build.Obj("Road", null);
			Track[] tracks = new Track[4];
			// Lines are LaneWidth apart and centred on z 0. With four tracks, Line0 is at z 3 and
			// Line1 to Line4 are at 1.5, 0, -1.5 and -3, so track i lies between line i and line
			// i+1.
			GameObject left = Build.Obj("Line0", road.transform, 0f, 0f, LaneWidth * tracks.Length / 2f);
			for (int i = 0; i < tracks.Length; i++)
			{
				GameObject right = Build.Obj("Line" + (i + 1), road.transform, 0f, 0f, left.transform.position.z - LaneWidth);
				tracks[i] = new Track { leftLine = left, rightLine = right };
				left = right;
			}
			GameObject view = Build.Obj("CarCamera", null);
			// Turned 90 degrees about y so it looks along +x, the road's direction. CarCamera then
			// keeps it 5 behind and 2 above the player's x, at z 0.
			view.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			view.AddComponent<Camera>().orthographicSize = 3.6f;
			CarCamera carCamera = Build.Add<CarCamera>(view, c => c.cameraDelta = new Vector3(-5f, 2f, 0f));

			GameObject controls = Build.Obj("Controls", null);
			GameObject turn = Build.Obj("TurnButtons", controls.transform);
			Build.Add<TurnButton>(Build.Box("TurnLeft", turn.transform, -540f, -260f, 180f, 160f, "LEFT"), b => b.turnSide = TurnButton.TurnSide.left);
			Build.Add<TurnButton>(Build.Box("TurnRight", turn.transform, -340f, -260f, 180f, 160f, "RIGHT"), b => b.turnSide = TurnButton.TurnSide.right);
			Build.Add<Pedal>(Build.Box("Brake", controls.transform, 340f, -260f, 180f, 160f, "BRAKE"), p => p.kind = Pedal.Kind.brake);
			GameObject gas = Build.Box("Gas", controls.transform, 540f, -260f, 180f, 160f, "GAS");
			// Gas keeps Pedal's default kind, while brake and horn set theirs.
			gas.AddComponent<Pedal>();
			GameObject horn = Build.Box("Horn", controls.transform, 540f, -80f, 180f, 120f, "HORN");
			Build.Add<Pedal>(horn, p => p.kind = Pedal.Kind.horn);
			Build.Add<GameController>(Build.Obj("GameController", null), g =>
			{
				g.tracks = tracks;
				g.carCamera = carCamera;
				g.turnButtons = turn;
				g.gasPedal = gas;
				g.hornButton = horn;
				g.scoreText = Build.Text("ScoreText", g.transform, 0f, 320f);
				g.speedText = Build.Text("SpeedText", g.transform, 0f, -320f);
			});
			RaceInterface();
		}

		/// <summary>
		/// A race car: box collider (its world x size is the length), body with wheels and police
		/// signals, lights, and its gears up to the top speed.
		/// </summary>
		private static GameObject RaceCar(string name, float topSpeed, GameObject explosion)
		{
			GameObject car = Build.Obj(name, null);
			// The same turn points the car's local z along world +x, so the collider's z size
			// becomes its length on the road.
			car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			car.layer = CarLayer;
			// Kinematic, so physics leaves the car where its scripts put it.
			car.AddComponent<Rigidbody>().isKinematic = true;
			GameObject body = Build.Obj("Body", car.transform);
			Transform[] wheels = new Transform[4];
			for (int i = 0; i < wheels.Length; i++)
			{
				// Even i goes to x -0.35 and odd i to 0.35. The first two wheels sit at z 0.5 and
				// the last two at -0.5.
				wheels[i] = Build.Obj("Wheel", body.transform, i % 2 == 0 ? -0.35f : 0.35f, 0.15f, i < 2 ? 0.5f : -0.5f).transform;
			}
			return Build.Add<PlayerCarControl>(car, p =>
			{
				p.carName = name;
				// Only the car named Police is special.
				p.special = name == "Police";
				p.carCollider = CarCollider(car, 1.6f);
				p.carBody = body;
				p.bodyRenderer = Build.Mesh("Paint", body.transform, 0f, 0.4f, 0.7f, 0.6f);
				p.wheelObjs = wheels;
				p.lightsFront = Hidden("LightsFront", car.transform);
				p.lightsBack = Hidden("LightsBack", car.transform);
				p.singalRed = Hidden("SignalRed", body.transform);
				p.signalBlue = Hidden("SignalBlue", body.transform);
				p.explosive = explosion;
				p.changeGearTime = 0.3f;
				// The gears cover one speed range after another, each starting where the last one
				// ends. The last runs from 140 up to the car's top speed from TSVManager.
				p.gears = new[] { Gear(40f, 70f, 1.5f), Gear(70f, 100f, 2f), Gear(100f, 140f, 3f), Gear(140f, topSpeed, 4f) };
				p.brakeController = new PlayerCarControl.BreakController { timeToMax = 1f, minVel = 20f, maxVel = 120f, curve = Linear() };
			}).gameObject;
		}

		private static GameObject TrafficCar(string name, float length)
		{
			GameObject car = Build.Obj(name, null);
			car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			car.tag = "TrafficCar";
			car.layer = CarLayer;
			Build.Mesh("Body", car.transform, 0f, 0.4f, 0.7f, 0.6f);
			// global:: picks the TrafficCar component type, since inside Scenes the name
			// TrafficCar means this method.
			Build.Add<global::TrafficCar>(car, t => t.carCollider = CarCollider(car, length));
			return car;
		}

		private static Collider CarCollider(GameObject car, float length)
		{
			BoxCollider box = car.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.4f, 0f);
			// Wider than half a lane, so a car on a lane line overlaps the cars in the lanes beside it.
			box.size = new Vector3(0.9f, 0.6f, length);
			return box;
		}

		private static GameObject Hidden(string name, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			go.SetActive(false);
			return go;
		}

		private static PlayerCarControl.Gear Gear(float minVel, float maxVel, float timeToMax)
		{
			return new PlayerCarControl.Gear { minVel = minVel, maxVel = maxVel, timeToMax = timeToMax, curve = Linear() };
		}

		private static AnimationCurve Linear()
		{
			// A straight line from (0,0) to (1,1), so the curve returns its input for any point
			// from 0 to 1.
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		}
	}
}
