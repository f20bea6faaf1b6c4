/*
 * Builds a fresh GamePlay scene in the Host: it clears the old one, then creates every object with
 * the references and child order the game's scripts read. AddComponent runs Awake at once, so
 * creation order matters. The hubs come first so later Awakes find their Instance fields, and
 * LevelController and VehicleController come after the children they index. GameManagerController
 * is added last. Host.SceneLoaded is pointed back here so that a GamePlay load rebuilds the scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the GamePlay scene's objects, as Unity would load them from the scene file: the hubs
/// first, the game manager last. Placeholders only: no art.
/// </summary>
public static class SceneBuilder
{
	public static void Build ()
	{
		// Without this, the previous scene's objects would stay in Host.objects, and
		// FindObjectOfType could still return them.
		Host.Clear ();
		Host.SceneLoaded = scene => {
			if (scene == "GamePlay")
				Build ();
		};
		GameObject delegates = new GameObject ("Delegates");
		delegates.AddComponent<GameDelegates> ();
		delegates.AddComponent<LevelDelegates> ();
		delegates.AddComponent<VehicleDelegates> ();
		delegates.AddComponent<SoundDelegate> ();

		LevelModel[] levels = {
			Level ("Level1", "Follow the criminal's car to its hideout.", 0, new[] { 2 }, new int[0]),
			Level ("Level2", "Catch the criminal before the time runs out.", 2, new[] { 3, 4 }, new[] { 5 })
		};
		GameObject levelController = new GameObject ("Levels");
		foreach (LevelModel level in levels)
			level.transform.SetParent (levelController.transform);
		// Added after both levels are parented, so its Awake already finds them as children 0 and
		// 1.
		levelController.AddComponent<LevelController> ();

		GPUIController ui = new GameObject ("Canvas").AddComponent<GPUIController> ();
		// Each public GameObject field gets an inactive child of the canvas with the field's name,
		// the same name Screen uses as its label.
		foreach (FieldInfo field in typeof (GPUIController).GetFields ().Where (f => f.FieldType == typeof (GameObject)))
			field.SetValue (ui, Child (ui.gameObject, field.Name, false));
		// These children are read by index: body is child 2 of the objective dialog and levelText
		// is child 1 of body, and the damage fill is child 1 of the damage bar.
		Child (ui.objectiveDialog, "frame");
		Child (ui.objectiveDialog, "title");
		GameObject body = Child (ui.objectiveDialog, "body");
		Child (body, "icon");
		Child (body, "levelText").AddComponent<Text> ();
		Child (ui.damageBar, "frame");
		Child (ui.damageBar, "fill").AddComponent<Image> ();
		ui.timer.AddComponent<Text> ();
		ui.fuelBar.AddComponent<Image> ();
		ui.coinBar.AddComponent<Text> ();
		// There is one icon per car the largest level can show: max(1 + 1 + 0, 1 + 2 + 1) = 4.
		ui.cars = new GameObject[levels.Max (l => 1 + l.arenaCarModels.Length + l.midwayCarModels.Length)];
		for (int i = 0; i < ui.cars.Length; i++) {
			ui.cars [i] = Child (ui.gameObject, "carIcon" + i, false);
			// alive is child 0 and the inactive destroyed child is 1, which Screen and the tests
			// read.
			Child (ui.cars [i], "alive");
			Child (ui.cars [i], "destroyed", false);
		}

		SoundController sound = new GameObject ("Sound").AddComponent<SoundController> ();
		foreach (FieldInfo field in typeof (SoundController).GetFields ()) {
			AudioSource source = sound.gameObject.AddComponent<AudioSource> ();
			source.clip = new AudioClip { length = 3f };
			field.SetValue (sound, source);
		}

		GameObject vehicles = new GameObject ("Vehicles");
		// Both cars start inactive as children 0 and 1, so VehicleController can activate child
		// CurrentTaxi - 1.
		for (int i = 1; i <= 2; i++) {
			GameObject car = Child (vehicles, "car" + i, false);
			car.tag = "MyCar";
			car.AddComponent<CarCollisionManager> ().typeOfCollider = 3;
		}
		vehicles.AddComponent<VehicleController> ();
		GameObject mapCamera = new GameObject ("MapCamera");
		mapCamera.AddComponent<Camera> ();
		mapCamera.AddComponent<MapCameraController> ();
		new GameObject ("RCC_Camera").AddComponent<RCC_Camera> ();

		new GameObject ("danger").AddComponent<CarDangerManager> ();
		new GameObject ("sight").AddComponent<CarOutOfSightManager> ();
		EnemyHealthBarManager health = new GameObject ("enemy").AddComponent<EnemyHealthBarManager> ();
		health.healthBar = Child (health.gameObject, "health").AddComponent<Image> ();
		// Matches icon 1 of GPUIController.cars, which the tests expect to turn to destroyed when
		// this health bar empties.
		health.carIconIndex = 1;
		EnemyCarCollisionManager enemy = health.gameObject.AddComponent<EnemyCarCollisionManager> ();
		enemy.typeOfCollider = 3;
		enemy.enemyHealthBarManager = health;
		TrafficCarController traffic = new GameObject ("traffic").AddComponent<TrafficCarController> ();
		traffic.tyre_1 = Child (traffic.gameObject, "tyre1");
		traffic.tyre_2 = Child (traffic.gameObject, "tyre2");
		traffic.tyre_3 = Child (traffic.gameObject, "tyre3");
		traffic.tyre_4 = Child (traffic.gameObject, "tyre4");
		ParkingManagerController parking = new GameObject ("parking").AddComponent<ParkingManagerController> ();
		parking.gameObject.AddComponent<PointModel> ();
		parking.parkingFill = Child (parking.gameObject, "gauge", false).AddComponent<Image> ();
		GameObject character = new GameObject ("character");
		Child (character, "marker", false);
		character.AddComponent<CharacterManagerController> ();
		GameObject dot = new GameObject ("dot");
		dot.AddComponent<Renderer> ();
		dot.AddComponent<DotManager> ();

		// Added last so its Awake runs with every other object and hub already built.
		new GameObject ("GameManager").AddComponent<GameManagerController> ();
	}

	// A level object: a LevelModel with children 0..5 (1 picking points, 4 first waypoints,
	// 5 waypoints after the first point or the arena), inactive until chosen.
	static LevelModel Level (string name, string levelText, int chaseCarModel, int[] arenaCarModels, int[] midwayCarModels)
	{
		GameObject level = new GameObject (name);
		level.SetActive (false);
		// Children are created in this array's order, so the order fixes each part's index 0..5.
		string[] children = { "start", "pickingPoints", "dropingPoints", "arena", "firstWayPoints", "wayPoints" };
		foreach (string child in children)
			Child (level, child, false);
		LevelModel model = level.AddComponent<LevelModel> ();
		model.levelText = levelText;
		model.chaseCarModel = chaseCarModel;
		model.arenaCarModels = arenaCarModels;
		model.midwayCarModels = midwayCarModels;
		return model;
	}

	static GameObject Child (GameObject parent, string name, bool active = true)
	{
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform);
		// New objects start active, so this call only changes anything when active is false.
		child.SetActive (active);
		return child;
	}
}
