// Plain stand-in of the Unity engine (not Unity itself): the frame loop and scene loading that the
// console host drives, with time, application, player prefs, input and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the Unity player does each frame, called by the host.</summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>The scenes in build order, each with the builder that makes its objects.</summary>
		public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		/// <summary>Runs after Update and the coroutines, where Unity applies the animation.</summary>
		public static Action Animate;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool loading;
		internal static int pendingLevel = -1;
		static float fixedTime;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

		public static void Reset()
		{
			Scenes.Clear();
			Animate = null;
			Unload();
			Time.time = fixedTime = 0f;
			Time.timeScale = 1f;
			PlayerPrefs.values.Clear();
			Application.isQuitting = false;
			Application.openedURL = null;
			Random.rng = new System.Random(1);
			Input.Clear();
		}

		static void Unload()
		{
			objects.ForEach(MarkDestroyed);
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			pendingLevel = -1;
		}

		public static void LoadLevel(int index)
		{
			Unload();
			Application.loadedLevel = index;
			Application.loadedLevelName = Scenes[index].Key;
			loading = true;
			Scenes[index].Value();
			loading = false;
			AwakeAll();
		}

		internal static GameObject[] Objects() => objects.Where(g => g.activeInHierarchy).ToArray();

		static Behaviour[] Live() => Objects().SelectMany(g => g.components.OfType<Behaviour>()).ToArray();

		internal static void AwakeAll()
		{
			foreach (Behaviour b in Live())
			{
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			}
		}

		public static void Frame()
		{
			// Each frame advances a fixed 1/60 s scaled by timeScale, whatever real time passed,
			// where Unity measures deltaTime from the clock.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (Behaviour b in Live())
			{
				if (!b.started && b.enabled) { b.started = true; Call(b, "Start"); }
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6f; fixedTime -= Time.fixedDeltaTime) { Send("FixedUpdate"); }
			Send("Update");
			foreach (Routine r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); }
				else if (Time.frameCount > r.frame && Time.time >= r.until && !Step(r)) { routines.Remove(r); }
			}
			if (Animate != null) { Animate(); }
			Send("LateUpdate");
			// OnGUI runs once per frame here, where Unity calls it at least once for layout and
			// once for repaint, and again for each input event.
			Send("OnGUI");
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (Time.time >= d.Value) { doomed.Remove(d); Kill(d.Key); }
			}
			if (pendingLevel >= 0) { LoadLevel(pendingLevel); }
			Input.EndFrame();
		}

		static void Send(string message)
		{
			foreach (Behaviour b in Live())
			{
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Call(b, message); }
			}
		}

		/// <summary>Calls a message method by name, private or public; an exception is logged, as Unity does.</summary>
		internal static void Call(Component c, string method, object arg = null)
		{
			string key = c.GetType().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				methods[key] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (m == null) { return; }
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + " in " + key + ": " + e.InnerException.Message); }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) { routines.Add(r); }
		}

		static bool Step(Routine r)
		{
			if (!r.body.MoveNext()) { return false; }
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Only WaitForSeconds delays a routine here, and any other yielded value resumes it on
			// a later frame, where Unity would, for instance, wait for a yielded nested coroutine
			// to end.
			r.until = Time.time + (wait == null ? 0f : wait.seconds);
			r.frame = Time.frameCount;
			return true;
		}

		internal static void Destroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent here, where Unity sends both to the destroyed
		/// behaviours.
		/// </summary>
		static void Kill(Object obj)
		{
			Component c = obj as Component;
			if (c != null) { c.destroyed = true; c.gameObject.components.Remove(c); return; }
			GameObject g = (GameObject)obj;
			g.transform.SetParent(null, false);
			foreach (GameObject h in g.Hierarchy().ToArray())
			{
				MarkDestroyed(h);
				objects.Remove(h);
			}
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
		}

		/// <summary>Copies an object with its children and components; the copies' fields keep the
		/// originals' values, references included.</summary>
		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			AwakeAll();
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject g = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			Transform t = g.transform, s = original.transform;
			t.SetParent(parent, false);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				// Unity points references that lead inside the copied hierarchy at the copies and
				// deep-copies serialized lists, while this shallow clone leaves them on the
				// originals' objects.
				Component k = (Component)c.Clone();
				k.gameObject = g;
				Behaviour b = k as Behaviour;
				if (b != null) { b.awoken = b.started = false; }
				g.components.Add(k);
			}
			foreach (Transform child in s.children.ToArray()) { Copy(child.gameObject, t); }
			return g;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static string openedURL;
		public static bool isQuitting;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { LoadLevel(Engine.Scenes.FindIndex(s => s.Key == name)); }
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void OpenURL(string url) { openedURL = url; Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Quit only raises isQuitting and Frame keeps running, unlike a Unity player, which
		/// closes.
		/// </summary>
		public static void Quit() { isQuitting = true; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only and emptied by Engine.Reset, while Unity stores prefs on disk
		/// between runs.
		/// </summary>
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return values.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480 here, where Unity reports the real screen size.
		/// </summary>
		public static int width => 800;
		public static int height => 480;
	}

	public enum KeyCode
	{
		None, Escape, Space, Return, LeftShift, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Set by the host for each frame; Down and Up hold for one frame.</summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static readonly HashSet<string> buttons = new HashSet<string>(), buttonsUp = new HashSet<string>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly List<Touch> touchList = new List<Touch>();
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
		public static bool GetButton(string name) => buttons.Contains(name);
		public static bool GetButtonUp(string name) => buttonsUp.Contains(name);
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
		public static Touch[] touches => touchList.ToArray();

		internal static void Clear()
		{
			held.Clear(); down.Clear(); up.Clear(); buttons.Clear(); buttonsUp.Clear(); axes.Clear(); touchList.Clear();
			mousePosition = Vector3.zero;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			buttonsUp.Clear();
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				touchList[i] = t;
			}
		}
	}
}
