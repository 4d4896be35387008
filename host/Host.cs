// The console host, the program that starts: it does what Unity would do for this game. It loads
// the scenes, runs frames, moves the player as its locomotion clips would, and feeds the input that
// the commands on standard input give.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>Metres a second at an animator speed of 1.</summary>
	public const float WalkSpeed = 3f;
	static readonly string[] Controls = { "move", "shoot", "weapon", "target", "zoom" };
	static readonly string[] PanelNames = { "bg", "buttons", "pausemenu", "failed", "complete", "loading" };

	/// <summary>
	/// Each reply has its newlines indented by two spaces, so a multi-line State report stays under
	/// its "&gt; command" line.
	/// </summary>
	static void Main()
	{
		Start();
		string line;
		// The quit flag is checked before reading, so no further line is read once a command or a
		// frame has quit.
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line + ": " + Run(line).Replace("\n", "\n  "));
		}
	}

	/// <summary>
	/// Scenes are registered before LoadLevel(0), and Animate is hooked before any frame runs. With
	/// the order Register gives, level 0 is MenuScene.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.Animate = MovePlayer;
		Engine.LoadLevel(0);
	}

	// The locomotion clips' root motion: the player moves by its animator's speeds in its own axes.
	static void MovePlayer()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// Menu scenes have no object tagged Player, so nothing moves there.
		if (player == null) { return; }
		Animator animator = player.GetComponent<Animator>();
		Transform t = player.transform;
		// For example, VerticalSpeed 1, HorizontalSpeed 0.5 and a deltaTime of 0.02 give forward +
		// 0.5 right. Scaled by 3 × 0.02 = 0.06, that is 0.06 m forward and 0.03 m right this
		// frame.
		Vector3 move = t.forward * animator.GetFloat("VerticalSpeed") + t.right * animator.GetFloat("HorizontalSpeed");
		t.position = t.position + move * (WalkSpeed * Time.deltaTime);
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on every machine. Text that is not a number
	/// throws FormatException, which Run turns into a reply.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static string Run(string line)
	{
		// Repeated spaces make no empty arguments. An empty line gives no words, maps to "" and
		// falls through to the unknown-command reply.
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a.Length == 0 ? "" : a[0])
			{
				case "frames":
					int n = int.Parse(a[1]);
					// The loop stops early if a frame quits the application, so the count in the
					// reply can be higher than the frames that actually ran.
					for (int i = 0; i < n && !Application.isQuitting; i++) { Engine.Frame(); }
					return "ran " + n + " frames, scene " + Application.loadedLevelName;
				case "click":
					return Click(a[1]);
				case "key":
					Input.down.Add((KeyCode)Enum.Parse(typeof(KeyCode), a[1]));
					return a[1] + " goes down on the next frame";
				case "hold":
				case "free":
					KeyCode key;
					// Any name that parses as a KeyCode is held as a key; every other name counts
					// as a virtual button. Freeing a held button also queues it in buttonsUp,
					// while freeing a key only removes it.
					bool isKey = Enum.TryParse(a[1], out key);
					if (a[0] == "hold") { if (isKey) { Input.held.Add(key); } else { Input.buttons.Add(a[1]); } }
					else if (isKey) { Input.held.Remove(key); }
					else if (Input.buttons.Remove(a[1])) { Input.buttonsUp.Add(a[1]); }
					return a[1] + (a[0] == "hold" ? " held" : " freed");
				case "axis":
					// The axis name is every word between the command and the last word, so "axis
					// Mouse X 0.5" sets "Mouse X" to 0.5. The last word is always the value.
					string axis = string.Join(" ", a.Skip(1).Take(a.Length - 2));
					Input.axes[axis] = Number(a[a.Length - 1]);
					return axis + " at " + a[a.Length - 1];
				case "touch":
				case "lift":
					return Touch(a);
				case "anim":
					// The words are the object name, state, layer and time, passed to
					// Animator.Play. An unknown object makes GetComponent throw
					// NullReferenceException, which becomes a reply.
					GameObject.Find(a[1]).GetComponent<Animator>().Play(a[2], int.Parse(a[3]), Number(a[4]));
					return a[1] + " in state " + a[2] + " on layer " + a[3] + " at " + a[4];
				case "state":
					return State();
				case "quit":
					Application.Quit();
					return "quitting";
			}
			return "unknown command; commands: frames, click, key, hold, free, axis, touch, lift, anim, state, quit";
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
		{
			// Only these exception kinds become a reply; any other kind leaves Run and ends Main.
			return "cannot do that here (" + e.Message + ")";
		}
	}

	/// <summary>Presses, then releases, over the named object, each on a frame of its own.</summary>
	static string Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) { return "no " + name + " in " + Application.loadedLevelName; }
		// Levels have a uicam looking at the HUD, so their buttons are placed through it. The
		// menus have none and use Camera.main.
		GameObject ui = GameObject.Find("uicam");
		Camera cam = ui != null ? ui.GetComponent<Camera>() : Camera.main;
		// The pointer is set once, before both frames, so the press and the release happen over
		// the same screen point, the object's centre.
		Input.mousePosition = cam.WorldToScreenPoint(target.transform.position);
		Input.down.Add(KeyCode.Mouse0);
		Engine.Frame();
		Input.up.Add(KeyCode.Mouse0);
		Engine.Frame();
		return "pressed and released over " + name + ", scene " + Application.loadedLevelName;
	}

	/// <summary>A finger for each control: down at an offset of -1 to 1 a side from its centre, or lifted.</summary>
	static string Touch(string[] a)
	{
		// The index is the fingerId. An unknown name gives -1: "lift" then finds no finger, and
		// "touch" throws IndexOutOfRange at controls[finger].
		int finger = Array.IndexOf(Controls, a[1]);
		TPSA_PlayerController pc = Scenes.Player;
		// Outside a level Player is null, so this throws NullReferenceException for both touch and
		// lift, and Run reports it.
		TouchScreenVal[] controls = { pc.touchMove, pc.touchShoot, pc.weponchange, pc.target, pc.touchZoom };
		int held = Input.touchList.FindIndex(t => t.fingerId == finger);
		if (a[0] == "lift")
		{
			if (held < 0) { return "no finger on " + a[1]; }
			UnityEngine.Touch lifted = Input.touchList[held];
			// Touch is a struct, so it is copied, changed and written back. The finger is marked
			// Ended, not removed.
			lifted.phase = TouchPhase.Ended;
			Input.touchList[held] = lifted;
			return "finger lifts from " + a[1] + " on the next frame";
		}
		Rect area = controls[finger].Area;
		// Offsets count only when both are given, so "touch move 0.5" puts the finger at the
		// centre. For move, the area (20, 20, 160, 160) has its centre at (100, 100); x 1 and y
		// -0.5 give (180, 60).
		float x = a.Length > 3 ? Number(a[2]) : 0f, y = a.Length > 3 ? Number(a[3]) : 0f;
		// A new finger begins; one already down is moved.
		UnityEngine.Touch touch = new UnityEngine.Touch { fingerId = finger, phase = held < 0 ? TouchPhase.Began : TouchPhase.Moved };
		touch.position = new Vector2(area.center.x + x * area.width / 2f, area.center.y + y * area.height / 2f);
		if (held < 0) { Input.touchList.Add(touch); } else { Input.touchList[held] = touch; }
		return "finger on " + a[1] + " at " + x + " " + y;
	}

	static string Enemy(Component enemy, float life, bool dead) => " " + enemy.name + " " + enemy.transform.position + " life " + life + (dead ? " dead" : "");

	static string State()
	{
		StringBuilder s = new StringBuilder("scene " + Application.loadedLevelName);
		// Only panels that GameObject.Find returns are listed.
		s.Append("\npanels " + string.Join(" ", PanelNames.Where(p => GameObject.Find(p) != null)));
		GameObject timer = GameObject.Find("timer");
		if (timer != null) { s.Append("\ntimer " + timer.GetComponent<TextMesh>().text); }
		TPSA_PlayerController pc = Scenes.Player;
		if (pc != null)
		{
			TPSA_Weapon w = pc.PWController.CurrentSelectedWeapon;
			s.Append("\nplayer health " + pc.Health + " bandages " + pc.Bandages + " at " + pc.transform.position + " facing " + pc.transform.eulerAngles.y.ToString("F0"));
			s.Append(pc.gameObject.activeSelf ? "" : " (gone)");
			// w is null while no weapon is selected, for example after every weapon becomes
			// unowned.
			s.Append(w == null ? "\nno weapon" : "\nweapon " + w.name + " (" + pc.WeaponId + ") bullets " + w.BulletsLeft + " boxes " + w.BulletBoxCount);
			// Only the names of animator bools that are true are listed.
			s.Append("\nanimator " + string.Join(" ", pc.PAnimator.bools.Where(b => b.Value).Select(b => b.Key)));
			TPSA_AI_ZombieBehaviour[] zombies = UnityEngine.Object.FindObjectsOfType<TPSA_AI_ZombieBehaviour>();
			soldier[] soldiers = UnityEngine.Object.FindObjectsOfType<soldier>();
			// Alive counts zombies and soldiers together; the kill count comes from GAMEStates.
			int alive = zombies.Count(z => !z.IsDead) + soldiers.Count(z => !z.IsDead);
			s.Append("\nenemies alive " + alive + " killed " + GAMEStates.killedEnimies + ":");
			foreach (TPSA_AI_ZombieBehaviour z in zombies) { s.Append(Enemy(z, z.Life, z.IsDead)); }
			foreach (soldier z in soldiers) { s.Append(Enemy(z, z.Life, z.IsDead)); }
		}
		// GetInt gives 0 when "opl" was never saved.
		s.Append("\nopl " + PlayerPrefs.GetInt("opl"));
		if (Application.openedURL != null) { s.Append("\nurl " + Application.openedURL); }
		return s.ToString();
	}
}
