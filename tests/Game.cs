// Starts the host as the program does and drives it with its own commands. The engine stand-in's
// state is static, as Unity's is, so the tests run one at a time.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public static StringWriter Log;
	public static TPSA_PlayerController Player => Scenes.Player;
	public static Animator Anim => Player.PAnimator;
	public static TPSA_WeaponController Weapons => Player.PWController;

	/// <summary>Starts the host; a level, when given, is loaded as Application.LoadLevel would.</summary>
	public static void Start(int level = -1)
	{
		Log = new StringWriter();
		System.Console.SetOut(Log);
		GAMEStates.ispauseActive = false;
		GAMEStates.killedEnimies = 0;
		Host.Start();
		if (level >= 0) { Engine.LoadLevel(level); }
	}

	public static string Run(params string[] commands) => string.Join("\n", commands.Select(Host.Run));
	public static void Frames(int n) { Host.Run("frames " + n); }
	public static GameObject Find(string name) => GameObject.Find(name);
	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static int Count(string line) => Log.ToString().Split('\n').Count(l => l.Trim() == line);

	/// <summary>Stands the player at a point facing a yaw, through the camera it follows.</summary>
	public static void Place(float x, float z, float yaw)
	{
		Player.transform.position = new Vector3(x, 0, z);
		Player.PCamera.AimX = yaw / -0.8f;
		Frames(1);
	}

	public static void Press(KeyCode key, int frames = 1) { Input.down.Add(key); Frames(frames); }
}
