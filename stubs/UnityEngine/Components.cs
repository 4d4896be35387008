// Plain stand-in of the Unity engine (not Unity itself): animator, animation, audio, camera, nav
// mesh agent and renderers. Nothing is drawn or heard: what they are asked to show or play is kept
// to be read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int tagHash;
		public float normalizedTime;
	}

	/// <summary>Parameters by name, and the current state of each layer. The controller asset is not
	/// rebuilt: the host plays its states with Play, the state's name being its tag.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) { h = unchecked(h * 31 + c); }
			return h;
		}

		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(name, dampTime <= 0f ? value : Mathf.Lerp(GetFloat(name), value, deltaTime / dampTime));
		}
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { AnimatorStateInfo s; states.TryGetValue(layer, out s); return s; }
		public bool IsInTransition(int layer) => false;
		public void Play(string stateName, int layer, float normalizedTime)
		{
			states[layer] = new AnimatorStateInfo { tagHash = StringToHash(stateName), normalizedTime = normalizedTime };
		}
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		public string playing;
		public bool Play(string animation) { playing = animation; return true; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { played.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(clip); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>Screen points map to rays as an orthographic camera's do.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		float Unit => 2f * orthographicSize / Screen.height;

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 offset = new Vector3((p.x - Screen.width / 2f) * Unit, (p.y - Screen.height / 2f) * Unit, 0f);
			return new Ray(transform.position + transform.rotation * offset, transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / Unit + Screen.width / 2f, l.y / Unit + Screen.height / 2f, l.z);
		}
	}

	/// <summary>Heads straight for its destination at speed while updatePosition is on.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public bool updatePosition = true, updateRotation = true;
		public Vector3 destination;
		bool hasPath, isStopped;

		public bool pathPending => false;
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;
		public Vector3 desiredVelocity => !isStopped && remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero;
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		/// <summary>Halts on the current path; only Resume moves the agent again.</summary>
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }

		void Update()
		{
			Vector3 v = desiredVelocity;
			if (!updatePosition || v.magnitude == 0f) { return; }
			transform.position = transform.position + v.normalized * Mathf.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
			if (updateRotation) { transform.forward = new Vector3(v.x, 0f, v.z); }
		}
	}

	public class LineRenderer : Behaviour
	{
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[0];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { if (index < positions.Length) { positions[index] = position; } }
	}

	public class SpriteRenderer : Behaviour
	{
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public static class GUI
	{
		/// <summary>Counts what would have been drawn.</summary>
		public static int drawCount;
		public static void DrawTexture(Rect position, Texture image) { drawCount++; }
	}
}
