// Stand-in for the part of the Unity engine that the game's scripts, the example and the tests call.
// It is not an engine: nothing is rendered and no physics is solved. Host runs the frames that
// Unity's player loop would run, and the example delivers what the engine would detect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static void Destroy (GameObject obj)
		{
			obj.SetActive (false);
			Host.objects.Remove (obj);
		}

		public static T FindObjectOfType<T> () => Host.objects.SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Host.objects.Add (this);
		}

		public static GameObject Find (string name) => Host.objects.FirstOrDefault (o => o.name == name);
		public void SetActive (bool value) => activeSelf = value;
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		// Awake runs at once, as Unity runs it for an active object.
		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour behaviour)
				Host.behaviours.Add (behaviour);
			Host.Call (component, "Awake");
			return component;
		}

		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToArray ())
				Host.Call (component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion localRotation;
		readonly List<Transform> children = new List<Transform> ();

		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];
		public void SetParent (Transform parent) => parent.children.Add (this);
	}

	public class Behaviour : Component { }
	public class Collider : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke (string methodName, float time) => Host.Step (new Host.Routine { owner = this, name = methodName, steps = Delayed (methodName, time) });
		public void CancelInvoke (string methodName) => Host.routines.RemoveAll (r => r.owner == this && r.name == methodName);
		public void StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, Host.AnyMember).Invoke (this, null));
		// Runs the routine up to its first yield now, the rest in the frames when it is due.
		public void StartCoroutine (IEnumerator routine) => Host.Step (new Host.Routine { owner = this, steps = routine });

		IEnumerator Delayed (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			Host.Call (this, methodName);
		}
	}

	public class Renderer : Component
	{
		bool visible;

		// Set by the host as a camera would see it; a change sends OnBecameVisible or OnBecameInvisible.
		public bool isVisible {
			get => visible;
			set {
				if (value != visible)
					gameObject.SendMessage ((visible = value) ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;
		public Rect rect;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { eulerAngles = new Vector3 (x, y, z) };
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public static class Time
	{
		public static float timeScale = 1f, fixedDeltaTime = 0.02f, deltaTime;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0) => ints.TryGetValue (key, out int value) ? value : defaultValue;
		public static bool HasKey (string key) => ints.ContainsKey (key);
		public static void SetInt (string key, int value) => ints [key] = value;
		public static void DeleteAll () => ints.Clear ();
	}

	public static class Application
	{
		public static string openedURL;

		public static void OpenURL (string url) => Console.WriteLine ("open " + (openedURL = url));
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	// The stand-in's own player loop: the loaded scene's objects and the frames that Unity would
	// run over them, in scaled game time, as WaitForSeconds and Invoke count it.
	public static class Host
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public float due;
		}

		public const float FrameSeconds = 0.02f;
		internal const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static List<Routine> routines = new List<Routine> ();
		static List<(GameObject trigger, Collider other)> contacts = new List<(GameObject, Collider)> ();
		static float time;
		internal static string loading;
		// The scene that SceneManager.LoadScene asked for last.
		public static string sceneAsked;
		// Called with the scene's name once the old scene is cleared.
		public static Action<string> SceneLoaded = delegate { };

		public static void Run (float seconds)
		{
			for (int i = 0; i < Math.Round (seconds / FrameSeconds); i++)
				Frame ();
		}

		public static void Frame ()
		{
			Time.deltaTime = FrameSeconds * Time.timeScale;
			time += Time.deltaTime;
			List<MonoBehaviour> live = behaviours.Where (b => b.gameObject.activeSelf).ToList ();
			foreach (MonoBehaviour behaviour in live.Where (b => !b.started)) {
				behaviour.started = true;
				Call (behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in live)
				Call (behaviour, "Update");
			foreach (Routine routine in routines.Where (r => r.due <= time).ToList ())
				if (routines.Remove (routine))
					Step (routine);
			foreach ((GameObject trigger, Collider other) in contacts.ToList ())
				trigger.SendMessage ("OnTriggerStay", other);
			foreach (MonoBehaviour behaviour in behaviours.Where (b => b.gameObject.activeSelf).ToList ())
				Call (behaviour, "LateUpdate");
			if (loading != null) {
				string scene = loading;
				Clear ();
				SceneLoaded (scene);
			}
		}

		// Unloads the scene: its objects, what they had pending and their contacts.
		public static void Clear ()
		{
			loading = null;
			objects.Clear ();
			behaviours.Clear ();
			routines.Clear ();
			contacts.Clear ();
		}

		// A collider tagged tag enters the trigger and stays inside until Exit.
		public static void Enter (GameObject trigger, string tag)
		{
			Collider other = new GameObject ("collider " + tag) { tag = tag }.AddComponent<Collider> ();
			contacts.Add ((trigger, other));
			trigger.SendMessage ("OnTriggerEnter", other);
		}

		// False when no collider tagged tag is inside the trigger.
		public static bool Exit (GameObject trigger, string tag)
		{
			(GameObject, Collider other) contact = contacts.FirstOrDefault (c => c.trigger == trigger && c.other.tag == tag);
			if (!contacts.Remove (contact))
				return false;
			trigger.SendMessage ("OnTriggerExit", contact.other);
			return true;
		}

		internal static void Step (Routine routine)
		{
			if (!routine.steps.MoveNext ())
				return;
			routine.due = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0f);
			routines.Add (routine);
		}

		internal static void Call (object target, string methodName, object value = null)
		{
			MethodInfo method = target.GetType ().GetMethod (methodName, AnyMember);
			method?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new[] { value }, null);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene is cleared at the end of this frame, as Unity unloads it.
		public static void LoadScene (string sceneName) => Host.sceneAsked = Host.loading = sceneName;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		float fill = 1f;

		// Kept within 0..1, as Unity keeps it.
		public float fillAmount { get => fill; set => fill = Math.Clamp (value, 0f, 1f); }
	}
}
