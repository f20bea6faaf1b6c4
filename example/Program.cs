using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part for the GamePlay scene. Reads one command a line and prints,
/// after each, one line of what the screen shows.
/// </summary>
public static class Program
{
	static readonly string[] prefs = { "CurrentLevel", "LevelUnlocked", "CurrentTaxi", "RateCount", "RateNever", "Coins" };
	static bool destinationVisible;

	public static void Main ()
	{
		Build ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try {
				if (!Do (words)) {
					Console.WriteLine ("unknown command: " + line);
					continue;
				}
			} catch (Exception e) {
				Console.WriteLine ((e.InnerException ?? e).Message);
				continue;
			}
			if (Host.sceneAsked == "MainMenu") {
				Console.WriteLine ("MainMenu is not part of this project: the run ends.");
				return;
			}
			Console.WriteLine (Screen ());
		}
	}

	// Builds the scene, and again at each load of GamePlay, with the events that only other
	// scripts of the game would handle printed.
	static void Build ()
	{
		SceneBuilder.Build ();
		Host.SceneLoaded = scene => {
			if (scene == "GamePlay")
				Build ();
		};
		VehicleDelegates.Instance.DestionationVisible += visible => destinationVisible = visible;
		VehicleDelegates.Instance.StartChaseVehicle += () => Console.WriteLine ("event: StartChaseVehicle");
		VehicleDelegates.Instance.StartOtherVehicles += () => Console.WriteLine ("event: StartOtherVehicles");
		GameDelegates.Instance.WayPointsChanged += () => Console.WriteLine ("event: WayPointsChanged");
	}

	static bool Do (string[] words)
	{
		switch (words [0]) {
		case "wait":
			Host.Run (float.Parse (words [1], CultureInfo.InvariantCulture));
			return true;
		case "click":
			MethodInfo click = typeof (GPUIController).GetMethod (words [1]);
			if (click == null)
				throw new ArgumentException ("no button " + words [1]);
			click.Invoke (UnityEngine.Object.FindObjectOfType<GPUIController> (), null);
			break;
		case "enter":
			Host.Enter (Find (words [1]), words [2]);
			break;
		case "exit":
			if (!Host.Exit (Find (words [1]), words [2]))
				throw new ArgumentException ("nothing tagged " + words [2] + " is inside " + words [1]);
			break;
		case "visible":
			Find ("dot").GetComponent<Renderer> ().isVisible = bool.Parse (words [1]);
			break;
		case "touch":
			UnityEngine.Object.FindObjectOfType<MapCameraController> ().MapTouchStart (bool.Parse (words [1]));
			break;
		case "move":
			PlayerCar ().transform.position = new Vector3 (float.Parse (words [1], CultureInfo.InvariantCulture), 0f, float.Parse (words [2], CultureInfo.InvariantCulture));
			break;
		case "raise":
			Raise (words [1], words.Length > 2 ? words [2] : null);
			break;
		default:
			return false;
		}
		Host.Frame ();
		return true;
	}

	static GameObject Find (string name)
	{
		return GameObject.Find (name) ?? throw new ArgumentException ("no object " + name);
	}

	static GameObject PlayerCar ()
	{
		Transform vehicles = Find ("Vehicles").transform;
		return Enumerable.Range (0, vehicles.childCount).Select (i => vehicles.GetChild (i).gameObject).First (car => car.activeSelf);
	}

	// Raises a hub event as another script of the game would, with its value converted to the
	// handler's parameter type.
	static void Raise (string name, string value)
	{
		foreach (MonoBehaviour hub in new MonoBehaviour[] { GameDelegates.Instance, LevelDelegates.Instance, VehicleDelegates.Instance, SoundDelegate.Instance }) {
			FieldInfo field = hub.GetType ().GetField (name);
			if (field == null)
				continue;
			ParameterInfo[] parameters = field.FieldType.GetMethod ("Invoke").GetParameters ();
			object[] arguments = parameters.Select (p => Convert.ChangeType (value, p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
			((Delegate)field.GetValue (hub)).DynamicInvoke (arguments);
			return;
		}
		throw new ArgumentException ("no event " + name);
	}

	static string Screen ()
	{
		GPUIController ui = UnityEngine.Object.FindObjectOfType<GPUIController> ();
		List<string> shown = new List<string> ();
		foreach (FieldInfo field in typeof (GPUIController).GetFields ())
			if (field.GetValue (ui) is GameObject panel && panel.activeSelf)
				shown.Add (field.Name + Shows (panel));
		shown.Add ("cars:" + string.Concat (ui.cars.Where (c => c.activeSelf).Select (c => c.transform.GetChild (1).gameObject.activeSelf ? " destroyed" : " alive")));
		SoundController sound = UnityEngine.Object.FindObjectOfType<SoundController> ();
		shown.Add ("sounds:" + string.Concat (typeof (SoundController).GetFields ().Where (f => ((AudioSource)f.GetValue (sound)).isPlaying).Select (f => " " + f.Name)));
		GameObject map = Find ("MapCamera");
		shown.Add (string.Format (CultureInfo.InvariantCulture, "map ({0}, {1}) size {2}", map.transform.position.x, map.transform.position.z, map.GetComponent<Camera> ().orthographicSize));
		shown.Add ("enemy" + Shows (Find ("enemy")));
		shown.Add ("parking" + Shows (Find ("parking")));
		shown.Add ("marker " + (Find ("character").transform.GetChild (0).gameObject.activeSelf ? "shown" : "hidden"));
		shown.Add ("destination " + (destinationVisible ? "visible" : "hidden"));
		shown.Add ("wheels " + Find ("traffic").transform.GetChild (0).localRotation.eulerAngles.x);
		shown.Add ("camera mode " + UnityEngine.Object.FindObjectOfType<RCC_Camera> ().cameraMode);
		shown.Add ("timeScale " + Time.timeScale.ToString (CultureInfo.InvariantCulture));
		shown.Add ("prefs" + string.Concat (prefs.Where (PlayerPrefs.HasKey).Select (key => " " + key + "=" + PlayerPrefs.GetInt (key))));
		shown.Add ("scene " + (Host.sceneAsked ?? "GamePlay"));
		return string.Join (" | ", shown);
	}

	// The fills and texts of an object and its active children.
	static string Shows (GameObject shown)
	{
		string text = "";
		if (shown.GetComponent<Image> () is Image image)
			text += " " + image.fillAmount.ToString ("0.00", CultureInfo.InvariantCulture);
		if (shown.GetComponent<Text> () is Text label)
			text += " \"" + label.text + "\"";
		for (int i = 0; i < shown.transform.childCount; i++)
			if (shown.transform.GetChild (i).gameObject.activeSelf)
				text += Shows (shown.transform.GetChild (i).gameObject);
		return text;
	}
}
