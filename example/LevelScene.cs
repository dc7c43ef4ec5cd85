// Plays the engine's host for a level scene: builds the objects that the scene holds in the game
// from the project's real classes, with their inspector fields set, as blank placeholders (no art).
// The example and the tests both build levels here.
using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

public class LevelScene {
	/// <summary>The level scene now loaded, or null in any other scene.</summary>
	public static LevelScene current;
	public GameObject bus, enemy;
	public Parking parking;
	public Collider road;
	public GameObject[] civilians, spots, drops, views;
	public allAds ads;
	public Gameplay gameplay;

	/// <summary>For Host.sceneLoaded: builds the scene of a Level-type level; other scenes hold nothing.</summary>
	public static void Build(string scene) {
		MadLevelConfiguration.Level level = MadLevel.activeConfiguration.FindLevelByName(scene);
		current = level != null && level.type == MadLevel.Type.Level ? new LevelScene() : null;
	}

	LevelScene() {
		bus = new GameObject("Bus") { tag = "Player" };
		bus.AddComponent<Rigidbody>();
		road = new GameObject("Road").AddComponent<Collider>();
		parking = bus.AddComponent<Parking>();
		parking.wheels = Enumerable.Range(0, 4).Select(i => bus.AddComponent<WheelCollider>()).ToArray();
		PutWheelsOn(road);
		parking.bar = new GameObject("Parking bar").AddComponent<Image>();
		parking.bar.fillAmount = 0;
		parking.imageBackGround = new GameObject("Parking bar background");

		GameObject camera = new GameObject("Bus camera");
		views = new[] { new GameObject("View 0"), new GameObject("View 1") };
		views[1].SetActive(false);
		camera.AddComponent<VehicleCamera>().views = views;

		civilians = Enumerable.Range(0, 4).Select(i => {
			GameObject civilian = Walker("Civilian " + i, new Vector3(10, 0, 3 * i));
			WalkCivilian walk = civilian.AddComponent<WalkCivilian>();
			walk.target = new[] { Point("Civilian target " + i, new Vector3(2, 0, 0)) };
			walk.speed = 2;
			return civilian;
		}).ToArray();
		spots = Enumerable.Range(0, 3).Select(i => {
			GameObject spot = new GameObject("Parking " + i) { tag = "Parking" };
			spot.AddComponent<Collider>();
			return spot;
		}).ToArray();
		drops = Enumerable.Range(0, 4).Select(i => {
			GameObject passenger = Walker("Drop passenger " + i, new Vector3(0, 0, i));
			DropPassenger drop = passenger.AddComponent<DropPassenger>();
			drop.target = Point("Drop target " + i, new Vector3(4, 0, i));
			drop.speed = 2;
			return passenger;
		}).ToArray();
		enemy = new GameObject("Enemy");
		enemy.AddComponent<Enemy>();
		ads = new GameObject("Ads").AddComponent<allAds>();

		GameObject level = new GameObject("Gameplay");
		level.AddComponent<AudioSource>();
		gameplay = level.AddComponent<Gameplay>();
		gameplay.myTimer = 150;
		gameplay.civilians = civilians;
		gameplay.parkings = spots;
		gameplay.DropPassengers = drops;
		gameplay.playerBus = new[] { bus };
		gameplay.Cameras = new[] { camera };
		gameplay.maps = new[] { new GameObject("Map") };
		gameplay.success = new GameObject("success").AddComponent<Canvas>();
		gameplay.failed = new GameObject("failed").AddComponent<Canvas>();
		gameplay.paused = new GameObject("paused").AddComponent<Canvas>();
		gameplay.txtscore = new GameObject("Score").AddComponent<Text>();
		gameplay.successScore = new GameObject("Success score").AddComponent<Text>();
		gameplay.FailTotalScore = new GameObject("Fail score").AddComponent<Text>();
		gameplay.TxtTimer = new GameObject("Timer").AddComponent<Text>();
	}

	static GameObject Walker(string name, Vector3 position) {
		GameObject walker = new GameObject(name);
		walker.transform.position = position;
		walker.AddComponent<Animator>();
		return walker;
	}

	static Transform Point(string name, Vector3 position) {
		Transform point = new GameObject(name).transform;
		point.position = position;
		return point;
	}

	/// <summary>Puts the bus's four wheels on the parking spot now shown; false when none is.</summary>
	public bool Park() {
		GameObject spot = spots.FirstOrDefault(s => s.activeSelf);
		if (spot != null) {
			PutWheelsOn(spot.GetComponent<Collider>());
		}
		return spot != null;
	}

	public void PutWheelsOn(Collider ground) {
		foreach (WheelCollider wheel in parking.wheels) {
			wheel.ground = ground;
		}
	}

	/// <summary>The bus touches that object, as physics would report it; false when it is not shown.</summary>
	public bool Hit(GameObject other) {
		bool shown = other.activeSelf;
		if (shown) {
			other.SendMessage("OnCollisionEnter", new Collision(bus));
		}
		return shown;
	}
}
