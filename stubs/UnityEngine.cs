// Stand-in for the Unity engine (UnityEngine), not the engine itself: the members this project
// calls, done plainly, so that its scripts build and run. The scene is one list of objects;
// Engine, at the end, is the host's side: level builders, prefabs and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Q = System.Numerics.Quaternion;
using N = System.Numerics.Vector3;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName;

		public virtual string name { get { return mName; } set { mName = value; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(Live(a), Live(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Live(o) != null; }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		static Object Live(Object o) { return ReferenceEquals(o, null) || o.destroyed ? null : o; }

		public static Object FindObjectOfType(Type type)
		{
			return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}

		public static Object Instantiate(Object original) { return Engine.Copy((GameObject)original); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.doomed.Add(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			(go ?? ((Component)target).gameObject).kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept, active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.scene.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			// Deactivating only clears the flag and sends no OnDisable, unlike Unity, which sends
			// OnDisable to the enabled behaviours of objects that leave the active hierarchy.
			if (active == value) return;
			active = value;
			if (activeInHierarchy) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Enable(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>This object's first, then its active children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			IEnumerable<T> found = components.OfType<T>();
			foreach (Transform child in transform.children)
				if (child.gameObject.active) found = found.Concat(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}

		/// <summary>Calls the method of that name, private ones too, on every component of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A method that no component has is skipped silently here, while Unity by default logs
			// an error when a message finds no receiver.
			foreach (Component c in components.ToArray()) Engine.Send(c, methodName, value);
		}
	}

	public class Component : Object
	{
		internal bool awake, started;
		internal List<KeyValuePair<IEnumerator, double>> routines = new List<KeyValuePair<IEnumerator, double>>();

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		}

		/// <summary>Runs the routine up to its first yield now, then resumes it after Update.</summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
			return (ScriptableObject)Activator.CreateInstance(type);
		}
	}

	/// <summary>
	/// World values follow the parents' positions and rotations; scale stays local.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform mParent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return mParent; }
			// The local values are kept, so the world position shifts with the new parent. Unity's
			// parent property does the opposite: it keeps the world position, rotation and scale
			// and changes the local ones.
			set
			{
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public void DetachChildren() { foreach (Transform child in children.ToArray()) child.parent = null; }

		Q Rotation
		{
			get
			{
				const float rad = (float)(Math.PI / 180);
				Q local = Q.CreateFromYawPitchRoll(localEulerAngles.y * rad, localEulerAngles.x * rad, localEulerAngles.z * rad);
				return mParent == null ? local : mParent.Rotation * local;
			}
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + mParent.TransformDirection(localPosition); }
			set { localPosition = mParent == null ? value : Turn(value - mParent.position, Q.Inverse(mParent.Rotation)); }
		}

		public Vector3 TransformDirection(Vector3 direction) { return Turn(direction, Rotation); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			const float deg = (float)(180 / Math.PI);
			// Writes the local angles as if there were no parent and leaves roll at zero, unlike
			// Unity's LookAt, which sets the world rotation.
			localEulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * deg, MathF.Atan2(d.x, d.z) * deg, 0);
		}

		static Vector3 Turn(Vector3 v, Q rotation)
		{
			N n = N.Transform(new N(v.x, v.y, v.z), rotation);
			return new Vector3(n.X, n.Y, n.Z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Round(float f) { return MathF.Round(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>The max is exclusive.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	/// <summary>Game time runs in fixed steps, one a frame.</summary>
	public static class Time
	{
		public const float deltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public class ExecuteInEditMode : Attribute { }

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public static class Application
	{
		/// <summary>Where PlayerPrefs.txt is kept: the current directory unless the host sets it.</summary>
		public static string persistentDataPath = ".";

		/// <summary>At the end of the frame every object not kept is destroyed and the level's builder runs.</summary>
		public static void LoadLevelAsync(string levelName) { Engine.next = levelName; }
	}

	public class TextAsset : Object
	{
		public string text;
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		/// <summary>A prefab registered under the path, else Resources/path.json or .txt beside the assemblies.</summary>
		public static Object Load(string path, Type systemTypeInstance = null)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
			foreach (string ending in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ending);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	/// <summary>A plain key=value text file, PlayerPrefs.txt, written on each set.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (path != file)
				{
					file = path;
					values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	/// <summary>
	/// One simple projection: the camera looks down +z without perspective, with
	/// orthographicSize world units from the screen's centre to its top edge.
	/// </summary>
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public int cullingMask = -1;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.scene.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// The camera's rotation and rect play no part here, while Unity's projection takes
			// both into account.
			Vector3 d = position - transform.position;
			return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	/// <summary>
	/// A playing clip sends each event's function to this object when game time passes it, and
	/// stops at its length.
	/// </summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip;
		AnimationClip playing;
		float playTime;
		int plays;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			clips[newName] = clip;
		}

		public bool Play() { return Play(clip.name); }

		public bool Play(string animation)
		{
			// A clip name that was never added throws KeyNotFoundException here, where Unity's
			// Play returns false.
			playing = clips[animation];
			playTime = 0;
			plays++;
			return true;
		}

		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }

		void Update()
		{
			if (playing == null) return;
			AnimationClip current = playing;
			float from = playTime;
			int play = plays;
			playTime += Time.deltaTime;
			foreach (AnimationEvent evt in current.events.Where(e => e.time > from && e.time <= playTime).ToArray())
			{
				gameObject.SendMessage(evt.functionName);
				if (play != plays || playing == null) return;
			}
			if (playTime >= current.length) playing = null;
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> values = new Dictionary<string, float>();
		/// <summary>
		/// The values are stored and drive nothing, unlike Unity's Animator, whose parameters feed
		/// its state machine.
		/// </summary>
		public void SetFloat(string name, float value) { values[name] = value; }
	}

	public class AudioClip : Object { }

	/// <summary>The speaker: prints each clip it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public void Play() { Console.WriteLine("sound: " + clip.name); }
		public void Stop() { Console.WriteLine("sound stops: " + clip.name); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
	}

	public class Collider : Behaviour { }

	public class CharacterController : Collider
	{
		/// <summary>Moves by speed times one time step on the ground plane, while enabled.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			// No gravity or collision is applied, and true comes back whenever the controller is
			// enabled. Unity's SimpleMove adds gravity and returns whether the controller is
			// grounded.
			if (!enabled) return false;
			transform.position = transform.position + new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 centerOfMass;
	}

	/// <summary>Plain values: no physics runs, so rpm stays as it is set.</summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float rpm, motorTorque, brakeTorque, steerAngle;
	}

	/// <summary>Moves straight toward its destination each frame; no path-finding.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3? destination;

		public float remainingDistance { get { return destination == null ? 0 : Vector3.Distance(transform.position, destination.Value); } }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		void Update()
		{
			if (destination == null) return;
			float step = speed * Time.deltaTime, left = remainingDistance;
			Vector3 toward = destination.Value - transform.position;
			transform.position = left <= step ? destination.Value : transform.position + toward * (step / left);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The host's side of the engine: what a player build does with scenes, prefabs and frames.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static string next;
		internal static double time;

		public static string level { get; private set; }
		public static IEnumerable<GameObject> objects { get { return scene; } }

		/// <summary>Destroys every object and forgets the levels and prefabs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) Kill(go);
			doomed.Clear();
			prefabs.Clear();
			levels.Clear();
			next = null;
			time = 0;
		}

		public static void Level(string name, Action build) { levels[name] = build; }

		/// <summary>Takes the tree out of the scene; Resources.Load(path) returns it.</summary>
		public static void Prefab(string path, GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) scene.Remove(t.gameObject);
			prefabs[path] = root;
		}

		public static void Load(string name)
		{
			level = name;
			levels[name]();
		}

		/// <summary>One frame: Start where due, Update, coroutines, LateUpdate, then destroys and level loads.</summary>
		public static void Frame()
		{
			time += Time.deltaTime;
			Behaviour[] live = scene.SelectMany(g => g.components).OfType<Behaviour>().ToArray();
			Func<Behaviour, bool> running = b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
			foreach (Behaviour b in live)
			{
				if (running(b) && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (Behaviour b in live) if (running(b)) Send(b, "Update");
			foreach (Behaviour b in live)
			{
				if (!running(b)) continue;
				foreach (KeyValuePair<IEnumerator, double> r in b.routines.ToArray())
				{
					if (time < r.Value - 1e-4) continue;
					b.routines.Remove(r);
					Resume(b, r.Key);
				}
			}
			foreach (Behaviour b in live) if (running(b)) Send(b, "LateUpdate");
			foreach (Object obj in doomed.ToArray()) Kill(obj);
			doomed.Clear();
			if (next != null)
			{
				foreach (GameObject go in scene.Where(g => g.transform.parent == null && !g.kept).ToArray()) Kill(go);
				string name = next;
				next = null;
				Load(name);
			}
		}

		internal static void Resume(Component owner, IEnumerator routine)
		{
			if (!Run(routine)) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			owner.routines.Add(new KeyValuePair<IEnumerator, double>(routine, time + (wait == null ? Time.deltaTime / 2 : wait.seconds)));
		}

		static bool Run(IEnumerator routine)
		{
			try { return routine.MoveNext(); }
			catch (Exception e) { Console.WriteLine(e); return false; }
		}

		static void Kill(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
				foreach (Component each in go.components) each.destroyed = true;
				go.transform.parent = null;
				scene.Remove(go);
			}
			else if (c != null) c.gameObject.components.Remove(c);
			obj.destroyed = true;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && method == null; t = t.BaseType)
				method = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
			return methods[key] = method;
		}

		/// <summary>A message that throws is printed, and the frame goes on.</summary>
		internal static void Send(Component c, string name, object value = null)
		{
			MethodInfo method = Method(c.GetType(), name);
			if (method == null) return;
			try
			{
				method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}

		internal static void Enable(Component c)
		{
			if (!c.awake)
			{
				c.awake = true;
				Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled) Send(c, "OnEnable");
		}

		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Enable(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active) Wake(child.gameObject);
		}

		/// <summary>
		/// A deep copy of the tree and its components; references inside the tree point at the
		/// copies. The copies wake once all their fields are set.
		/// </summary>
		internal static GameObject Copy(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Clone(original, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is GameObject || pair.Key is Transform) continue;
				// Every instance field declared below Component is copied, private ones included,
				// unlike Unity's Instantiate, which carries over serialized fields only.
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			}
			if (root.activeInHierarchy) Wake(root);
			return root;
		}

		static GameObject Clone(GameObject original, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name);
			go.active = original.active;
			go.tag = original.tag;
			go.layer = original.layer;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localEulerAngles = original.transform.localEulerAngles;
			go.transform.localScale = original.transform.localScale;
			map[original] = go;
			map[original.transform] = go.transform;
			foreach (Component c in original.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children.ToArray())
				Clone(child.gameObject, map).transform.parent = go.transform;
			return go;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			object copy;
			if (value != null && map.TryGetValue(value, out copy)) return copy;
			Object[] array = value as Object[];
			if (array == null) return value;
			Array mapped = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
			for (int i = 0; i < array.Length; i++) mapped.SetValue(Remap(array[i], map), i);
			return mapped;
		}
	}
}
