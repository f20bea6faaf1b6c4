/*
 * Runs the GamePlay scene from standard input: Main builds it, Do carries out one command per
 * line, and Screen prints one summary line after each. Every command except wait ends with one
 * Host.Frame, so its effects and any requested scene load land before the screen is read. Build
 * runs again after each GamePlay load, because the load replaces the hubs its listeners were
 * attached to.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does Unity's part for the GamePlay scene. Reads one command a line and prints,
/// after each, one line of what the screen shows.
/// </summary>
public static class Program
{
	/// <summary>
	/// Only keys already present are printed, in this order; a key that was never set is left out
	/// rather than shown as 0.
	/// </summary>
	static readonly string[] prefs = { "CurrentLevel", "LevelUnlocked", "CurrentTaxi", "RateCount", "RateNever", "Coins" };
	static bool destinationVisible;

	public static void Main ()
	{
		// Invariant culture keeps float.Parse and the numbers in Screen on a dot decimal point
		// whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				if (words.Length == 0)
					continue;
				if (!Do (words)) {
					Console.WriteLine ("unknown command: " + line);
					continue;
				}
			} catch (Exception e) {
				// Reflection in click and Raise wraps a handler's own exception in a
				// TargetInvocationException, so the inner message is the one printed; after any
				// error no screen line follows.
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

	// Builds the scene, and again at each load of GamePlay, printing the events that only other
	// scripts of the game would handle.
	static void Build ()
	{
		SceneBuilder.Build ();
		// Replaces the handler SceneBuilder.Build just set, so a reload rebuilds through here and
		// the listeners below are attached to the new hubs.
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
			// wait 1 runs Math.Round(1 / 0.02) = 50 frames and, unlike the other commands, adds no
			// extra frame.
			Host.Run (float.Parse (words [1]));
			return true;
		case "click":
			// GetMethod finds a public method by name; Invoke passes no arguments, so only
			// parameterless buttons can be clicked.
			MethodInfo click = typeof (GPUIController).GetMethod (words [1]) ?? throw new ArgumentException ("no button " + words [1]);
			click.Invoke (Object.FindObjectOfType<GPUIController> (), null);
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
			Object.FindObjectOfType<MapCameraController> ().MapTouchStart (bool.Parse (words [1]));
			break;
		case "move":
			// The player's car is car1 or car2 according to CurrentTaxi, which defaults to 1: move
			// 500 -500 puts it at (500, 0, -500).
			Find ("car" + PlayerPrefs.GetInt ("CurrentTaxi", 1)).transform.position = new Vector3 (float.Parse (words [1]), 0f, float.Parse (words [2]));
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

	static GameObject Find (string name) => GameObject.Find (name) ?? throw new ArgumentException ("no object " + name);

	// Raises a hub event as another script of the game would, the value converted to the
	// handler's parameter type.
	static void Raise (string name, string value)
	{
		// Hubs are searched in this order, and the first with a public field of that name is used:
		// raise ManageCoinBar 5 finds the Action<int> on GameDelegates and calls it with 5.
		foreach (MonoBehaviour hub in new MonoBehaviour[] { GameDelegates.Instance, LevelDelegates.Instance, VehicleDelegates.Instance, SoundDelegate.Instance }) {
			FieldInfo field = hub.GetType ().GetField (name);
			if (field != null) {
				// The delegate's Invoke signature gives the parameter types; with no value,
				// Convert.ChangeType yields null, which only reference-typed parameters accept,
				// and a parameterless event gets an empty array.
				ParameterInfo[] parameters = field.FieldType.GetMethod ("Invoke").GetParameters ();
				((Delegate)field.GetValue (hub)).DynamicInvoke (parameters.Select (p => Convert.ChangeType (value, p.ParameterType)).ToArray ());
				return;
			}
		}
		throw new ArgumentException ("no event " + name);
	}

	static string Screen ()
	{
		GPUIController ui = Object.FindObjectOfType<GPUIController> ();
		SoundController sound = Object.FindObjectOfType<SoundController> ();
		Transform map = Find ("MapCamera").transform;
		// Each active public GameObject field of GPUIController becomes one section, named after
		// the field and followed by its fills and texts; the cars array is not a GameObject and is
		// listed separately.
		return string.Concat (typeof (GPUIController).GetFields ().Where (f => f.GetValue (ui) is GameObject panel && panel.activeSelf).Select (f => f.Name + Shows ((GameObject)f.GetValue (ui)) + " | "))
			+ "cars:" + string.Concat (ui.cars.Where (c => c.activeSelf).Select (c => c.transform.GetChild (1).gameObject.activeSelf ? " destroyed" : " alive"))
			+ " | sounds:" + string.Concat (typeof (SoundController).GetFields ().Where (f => ((AudioSource)f.GetValue (sound)).isPlaying).Select (f => " " + f.Name))
			+ $" | map ({map.position.x}, {map.position.z}) size {map.GetComponent<Camera> ().orthographicSize} | enemy{Shows (Find ("enemy"))} | parking{Shows (Find ("parking"))}"
			+ " | marker " + (Find ("character").transform.GetChild (0).gameObject.activeSelf ? "shown" : "hidden")
			+ " | destination " + (destinationVisible ? "visible" : "hidden")
			+ $" | wheels {Find ("traffic").transform.GetChild (0).localRotation.eulerAngles.x} | camera mode {Object.FindObjectOfType<RCC_Camera> ().cameraMode}"
			+ $" | timeScale {Time.timeScale} | prefs" + string.Concat (prefs.Where (PlayerPrefs.HasKey).Select (key => $" {key}={PlayerPrefs.GetInt (key)}"))
			+ " | scene " + (Host.sceneAsked ?? "GamePlay");
	}

	// The fills and texts of an object and its active children.
	static string Shows (GameObject shown)
	{
		// For an active damageBar the bar itself and its frame add nothing and its fill child adds
		// " 1.00", giving "damageBar 1.00".
		string text = (shown.GetComponent<Image> () is Image image ? " " + image.fillAmount.ToString ("0.00") : "")
			+ (shown.GetComponent<Text> () is Text label ? " \"" + label.text + "\"" : "");
		for (int i = 0; i < shown.transform.childCount; i++)
			if (shown.transform.GetChild (i).gameObject.activeSelf)
				text += Shows (shown.transform.GetChild (i).gameObject);
		return text;
	}
}
