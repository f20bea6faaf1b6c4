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

		public static T FindObjectOfType<T> ()
		{
			return Host.objects.SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
		}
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

		public static GameObject Find (string name)
		{
			return Host.objects.FirstOrDefault (o => o.name == name);
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		/// <summary>Calls the component's Awake at once, as Unity does for an active object.</summary>
		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour behaviour)
				Host.behaviours.Add (behaviour);
			Host.Call (component, "Awake");
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>Calls the named method, public or not, on every component that has it.</summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToArray ())
				Host.Call (component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion localRotation;
		readonly List<Transform> children = new List<Transform> ();

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform parent)
		{
			parent.children.Add (this);
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke (string methodName, float time)
		{
			Host.Step (new Host.Routine { owner = this, name = methodName, steps = Delayed (methodName, time) });
		}

		IEnumerator Delayed (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			Host.Call (this, methodName);
		}

		public void CancelInvoke (string methodName)
		{
			Host.routines.RemoveAll (r => r.owner == this && r.name == methodName);
		}

		public void StartCoroutine (string methodName)
		{
			StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, Host.AnyMember).Invoke (this, null));
		}

		/// <summary>Runs the routine up to its first yield now, the rest in the frames when it is due.</summary>
		public void StartCoroutine (IEnumerator routine)
		{
			Host.Step (new Host.Routine { owner = this, steps = routine });
		}
	}

	public class Collider : Component
	{
	}

	public class Renderer : Component
	{
		bool visible;

		/// <summary>Set by the host as a camera would see it; a change sends OnBecameVisible or OnBecameInvisible.</summary>
		public bool isVisible {
			get { return visible; }
			set {
				if (value == visible)
					return;
				visible = value;
				gameObject.SendMessage (value ? "OnBecameVisible" : "OnBecameInvisible");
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

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0)
		{
			return ints.TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static bool HasKey (string key)
		{
			return ints.ContainsKey (key);
		}

		public static void SetInt (string key, int value)
		{
			ints [key] = value;
		}

		public static void DeleteAll ()
		{
			ints.Clear ();
		}
	}

	public static class Application
	{
		public static string openedURL;

		public static void OpenURL (string url)
		{
			openedURL = url;
			Console.WriteLine ("open " + url);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	/// <summary>
	/// The stand-in's own player loop: the objects of the loaded scene, and the frames that Unity
	/// would run over them. Game time is scaled time, as WaitForSeconds and Invoke count it.
	/// </summary>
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
		static List<KeyValuePair<GameObject, Collider>> contacts = new List<KeyValuePair<GameObject, Collider>> ();
		static float time;
		static string loading;

		/// <summary>The scene that SceneManager.LoadScene asked for last.</summary>
		public static string sceneAsked;
		/// <summary>Called with the scene's name once the old scene's objects are cleared.</summary>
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
			foreach (KeyValuePair<GameObject, Collider> contact in contacts.ToList ())
				contact.Key.SendMessage ("OnTriggerStay", contact.Value);
			foreach (MonoBehaviour behaviour in behaviours.Where (b => b.gameObject.activeSelf).ToList ())
				Call (behaviour, "LateUpdate");
			if (loading != null) {
				string scene = loading;
				Clear ();
				SceneLoaded (scene);
			}
		}

		/// <summary>Unloads the scene: its objects, what they had pending and their contacts.</summary>
		public static void Clear ()
		{
			loading = null;
			objects.Clear ();
			behaviours.Clear ();
			routines.Clear ();
			contacts.Clear ();
		}

		/// <summary>A collider tagged tag enters the trigger and stays inside until Exit.</summary>
		public static void Enter (GameObject trigger, string tag)
		{
			Collider other = new GameObject ("collider " + tag) { tag = tag }.AddComponent<Collider> ();
			contacts.Add (new KeyValuePair<GameObject, Collider> (trigger, other));
			trigger.SendMessage ("OnTriggerEnter", other);
		}

		/// <summary>False when no collider tagged tag is inside the trigger.</summary>
		public static bool Exit (GameObject trigger, string tag)
		{
			KeyValuePair<GameObject, Collider> contact = contacts.FirstOrDefault (c => c.Key == trigger && c.Value.tag == tag);
			if (!contacts.Remove (contact))
				return false;
			trigger.SendMessage ("OnTriggerExit", contact.Value);
			return true;
		}

		internal static void Load (string scene)
		{
			sceneAsked = scene;
			loading = scene;
		}

		internal static void Step (Routine routine)
		{
			if (!routine.steps.MoveNext ())
				return;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.due = time + (wait == null ? 0f : wait.seconds);
			routines.Add (routine);
		}

		internal static void Call (object target, string methodName, object value = null)
		{
			MethodInfo method = target.GetType ().GetMethod (methodName, AnyMember);
			if (method != null)
				method.Invoke (target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new[] { value }, null);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene's objects are cleared at the end of this frame, as Unity unloads a scene.</summary>
		public static void LoadScene (string sceneName)
		{
			Host.Load (sceneName);
		}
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

		/// <summary>Kept within 0..1, as Unity keeps it.</summary>
		public float fillAmount {
			get { return fill; }
			set { fill = Math.Clamp (value, 0f, 1f); }
		}
	}
}
