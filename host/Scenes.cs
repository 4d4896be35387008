// The console host's scenes: each builder makes, in code, the objects that Unity would load from the
// scene, just those the scripts look up or are wired to, with their art left blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The ground is put on this layer, and the player's WalkableLayer mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int WalkableLayer = 8;
	/// <summary>
	/// The Levels builder gives each level button this grey and turns off its collider.
	/// </summary>
	public static readonly Color Locked = new Color(0.3f, 0.3f, 0.3f);
	/// <summary>The loaded level's player, kept while it is deactivated.</summary>
	public static TPSA_PlayerController Player;
	/// <summary>
	/// One 1×1 texture is shared by every touch control, so Draw always has a texture.
	/// </summary>
	static readonly Texture2D Blank = new Texture2D(1, 1);

	/// <summary>Build order: MenuScene 0, Level1..Level10 1..10, LevelsScene 11.</summary>
	public static void Register()
	{
		Engine.Scenes.Add(new KeyValuePair<string, Action>("MenuScene", Menu));
		// All ten levels share the Level builder, so Level1 to Level10 build the same objects.
		for (int i = 1; i <= 10; i++) { Engine.Scenes.Add(new KeyValuePair<string, Action>("Level" + i, Level)); }
		Engine.Scenes.Add(new KeyValuePair<string, Action>("LevelsScene", Levels));
	}

	static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		// With worldPositionStays false, localPosition is taken relative to the parent. A null
		// parent leaves the object at the root.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	static GameObject Button(string name, Vector3 localPosition, Transform parent = null)
	{
		GameObject g = Make(name, localPosition, parent);
		g.AddComponent<SpriteRenderer>();
		// The collider gives the button something a pointer raycast can hit; a disabled collider
		// makes it unclickable.
		g.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.6f, 0.2f);
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	static Camera OrthographicCamera(string name, Vector3 position, string tag)
	{
		GameObject g = Make(name, position);
		g.tag = tag;
		return g.AddComponent<Camera>();
	}

	/// <summary>
	/// These clips carry only a name and no sample data.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static void Menu()
	{
		// Clearing Player lets State and Touch see that no level is loaded.
		Player = null;
		OrthographicCamera("Main Camera", new Vector3(0, 0, -10), "MainCamera");
		Button("play", new Vector3(0, 1, 0));
		Button("more", new Vector3(0, 0, 0));
		Button("rate", new Vector3(0, -1, 0));
		GameObject menu = Make("menu", Vector3.zero);
		menu.AddComponent<ManuSceneScript>();
		menu.AddComponent<AudioSource>().clip = Clip("click");
	}

	static void Levels()
	{
		Player = null;
		OrthographicCamera("Main Camera", new Vector3(0, 0, -10), "MainCamera");
		GameObject picker = Make("levels", Vector3.zero);
		LevelsScript script = picker.AddComponent<LevelsScript>();
		picker.AddComponent<AudioSource>().clip = Clip("click");
		Make("bg", Vector3.zero, picker.transform);
		Make("loading", Vector3.zero, picker.transform).SetActive(false);
		script.levels = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			// Buttons "1" to "5" sit in the row y 2 and "6" to "10" in the row y 0, at x = -4 + 2
			// × (i % 5). For example, i 7 puts "8" at (0, 0, 0).
			GameObject b = Button((i + 1).ToString(), new Vector3(-4 + 2 * (i % 5), i < 5 ? 2 : 0, 0));
			b.GetComponent<SpriteRenderer>().color = Locked;
			b.GetComponent<BoxCollider>().enabled = false;
			script.levels[i] = b;
		}
		Button("back", new Vector3(0, -3, 0));
	}

	static GameObject Panel(string name, Transform hud, params string[] buttons)
	{
		GameObject panel = Make(name, Vector3.zero, hud);
		// Buttons stack downward one unit apart from y 1, so three buttons sit at 1, 0 and -1.
		for (int i = 0; i < buttons.Length; i++) { Button(buttons[i], new Vector3(0, 1 - i, 0), panel.transform); }
		// Every panel starts hidden.
		panel.SetActive(false);
		return panel;
	}

	static TouchScreenVal Control(float x, float y, float width, float height)
	{
		return new TouchScreenVal { Area = new Rect(x, y, width, height), Texture = Blank };
	}

	static TPSA_Weapon Weapon(string name, Transform hand, int id, TPSA_BulletType.Type type, int bullets, int boxes, float timeout, float damage)
	{
		GameObject g = Make(name, Vector3.zero, hand);
		TPSA_Weapon w = g.AddComponent<TPSA_Weapon>();
		w.WeaponId = id;
		w.BulletType = type;
		// Each weapon starts with a full magazine, because BulletsLeft and BulletsPerBox both take
		// the same count.
		w.BulletsLeft = w.BulletsPerBox = bullets;
		w.BulletBoxCount = boxes;
		w.ShootTimeout = timeout;
		w.Damage = damage;
		// Only guns get a left-hand target, and TPSA_IKArmSolver does nothing while LeftHandIK is
		// null, so the knife and grenades leave the hand alone.
		if (type == TPSA_BulletType.Type.Rifle || type == TPSA_BulletType.Type.Pistol)
		{
			w.LeftHandIK = Make("lefthandik", new Vector3(-0.1f, 0, 0.3f), g.transform).transform;
		}
		return w;
	}

	static TPSA_PickObject Pickup(string name, Vector3 position, TPSA_Object.Type type)
	{
		TPSA_PickObject pick = Make(name, position).AddComponent<TPSA_PickObject>();
		pick.type = type;
		return pick;
	}

	static TPSA_AI_ZombieBehaviour Zombie(string name, Vector3 position, Transform target)
	{
		GameObject z = Make(name, position);
		z.tag = "Enemy";
		// Turned 180 degrees, a zombie faces -z, back toward the player, who starts at the origin
		// facing +z.
		z.transform.rotation = Quaternion.Euler(0, 180, 0);
		BoxCollider body = Box(z, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
		z.AddComponent<Rigidbody>();
		z.AddComponent<Animator>();
		z.AddComponent<AudioSource>();
		z.AddComponent<HeadLookController>();
		z.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
		TPSA_AI_ZombieBehaviour zombie = z.AddComponent<TPSA_AI_ZombieBehaviour>();
		zombie.AttackTarget = target;
		zombie.Colliders = new Collider[] { body };
		zombie.HitAudio = Clip("hit");
		zombie.DieAudio = Clip("die");
		zombie.AttackAudio = Clip("attack");
		zombie.ScreamAudio = Clip("scream");
		zombie.IdleAudio = new[] { Clip("idle1"), Clip("idle2") };
		// The eyes cast their rays from this head point, 1.7 up, and the ears measure distance
		// from it.
		GameObject head = Make(name + "_head", new Vector3(0, 1.7f, 0), z.transform);
		head.AddComponent<TPSA_AI_Eyes>();
		head.AddComponent<TPSA_AI_Ears>();
		return zombie;
	}

	static void JumpObject(string name, Vector3 position, Vector3 size, TPSA_Jump.Type type)
	{
		GameObject g = Make(name, position);
		Box(g, Vector3.zero, size);
		g.AddComponent<TPSA_JumpObject>().JumpType = type;
	}

	/// <summary>One layout for Level1 to Level10.</summary>
	static void Level()
	{
		// The HUD, seen by its own camera far above the level.
		Camera uicam = OrthographicCamera("uicam", new Vector3(0, 100, -10), "Untagged");
		// The HUD sits at y 100 like uicam, which looks along +z from 10 units behind it. The
		// timer, at local (0, 4, 0), therefore stands at (0, 104, 0).
		GameObject hud = Make("hud", new Vector3(0, 100, 0));
		GAMEStates states = hud.AddComponent<GAMEStates>();
		hud.AddComponent<ButtonsRaycasting>().uicam = uicam;
		TimeScript timer = hud.AddComponent<TimeScript>();
		timer.time = 180;
		timer.timetext = Make("timer", new Vector3(0, 4, 0), hud.transform).AddComponent<TextMesh>();
		states.butttons = Make("buttons", Vector3.zero, hud.transform);
		Button("pause", new Vector3(6, 4, 0), states.butttons.transform);
		states.pause = Panel("pausemenu", hud.transform, "resume", "restart", "main-menu");
		states.failed = Panel("failed", hud.transform, "restart", "main-menu");
		states.complete = Panel("complete", hud.transform, "next", "main-menu", "rate");
		states.loading = Make("loading", Vector3.zero, hud.transform);
		states.loading.SetActive(false);

		// The ground box is 1 unit tall and centred at -0.5, so its top is at y 0 and it spans
		// ±100 on x and z.
		GameObject ground = Make("ground", new Vector3(0, -0.5f, 0));
		ground.layer = WalkableLayer;
		Box(ground, Vector3.zero, new Vector3(200, 1, 200));

		// The player, facing +z, with its bones, weapons, camera and touch controls.
		GameObject player = Make("player", Vector3.zero);
		player.tag = "Player";
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		// With centre 0.9 and height 1.8, the capsule runs from the feet at 0 to 1.8.
		capsule.center = new Vector3(0, 0.9f, 0);
		capsule.radius = 0.3f;
		capsule.height = 1.8f;
		player.AddComponent<Rigidbody>();
		player.AddComponent<AudioSource>();
		Animator animator = player.AddComponent<Animator>();
		TPSA_PlayerController pc = player.AddComponent<TPSA_PlayerController>();
		player.AddComponent<charterscript1>();
		Transform lookAt = Make("LookAt", new Vector3(0, 1.6f, 0), player.transform).transform;
		Transform spine = Make("spine", new Vector3(0, 1.2f, 0), player.transform).transform;
		Transform leftHand = Make("hand_l", new Vector3(-0.2f, 1.2f, 0.2f), player.transform).transform;
		Transform rightHand = Make("hand_r", new Vector3(0.2f, 1.2f, 0.2f), player.transform).transform;

		// The camera starts 3 units behind the player. TPSA_PlayerCamera.LateUpdate sets its pose
		// again each frame.
		GameObject cameraObject = Make("camera", new Vector3(0, 1.6f, -3));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		TPSA_PlayerCamera cam = cameraObject.AddComponent<TPSA_PlayerCamera>();
		cam.Player = player.transform;
		cam.LookAt = lookAt;
		// The aim target is a root object, so it is not moved by the player's transform. The
		// camera places it each frame.
		cam.AimTarget = Make("aimtarget", Vector3.zero).transform;

		TPSA_WeaponController weapons = player.AddComponent<TPSA_WeaponController>();
		weapons.PCamera = cam;
		weapons.ShootAudio = Clip("shot");
		weapons.EmptyAudio = Clip("empty");
		// The array indices 0 to 3 carry ids 1 to 4. The knife gets no bullets or boxes, and the
		// grenades get 3 throws and no boxes.
		weapons.Weapons = new[] {
			Weapon("rifle", rightHand, 1, TPSA_BulletType.Type.Rifle, 30, 2, 0.1f, 25),
			Weapon("pistol", rightHand, 2, TPSA_BulletType.Type.Pistol, 12, 3, 0.3f, 15),
			Weapon("knife", rightHand, 3, TPSA_BulletType.Type.Melee, 0, 0, 0.5f, 40),
			Weapon("grenades", rightHand, 4, TPSA_BulletType.Type.Grenade, 3, 0, 1.5f, 100)
		};
		weapons.Weapons[0].UseScope = true;
		// The pistol becomes owned only by picking up weaponpickup, whose WeaponId is 2.
		weapons.Weapons[1].Owned = false;
		// The knife's Range of 1.5 limits how far the melee raycast in TPSA_WeaponController
		// reaches.
		weapons.Weapons[2].Range = 1.5f;
		TPSA_AimController aim = player.AddComponent<TPSA_AimController>();
		aim.Spine = spine;
		aim.PCamera = cam;
		TPSA_IKArmSolver arm = player.AddComponent<TPSA_IKArmSolver>();
		arm.LeftHand = leftHand;
		arm.Weapons = weapons;

		// Stands in for the ragdoll prefab, out of sight below the level.
		GameObject ragdoll = Make("ragdoll", new Vector3(0, -100, 0));
		// The ragdoll's bones take the same names as the player's.
		foreach (string bone in new[] { "spine", "hand_l", "hand_r" }) { Make(bone, Vector3.zero, ragdoll.transform); }

		pc.scripts = hud;
		pc.PCollider = capsule;
		pc.PAnimator = animator;
		pc.PCamera = cam;
		pc.PWController = weapons;
		pc.AimController = aim;
		pc.IKArmSolver = arm;
		pc.PredictionLine = Make("predictionline", Vector3.zero).AddComponent<LineRenderer>();
		pc.RagDoll = ragdoll;
		pc.WalkableLayer = 1 << WalkableLayer;
		pc.IsGrounded = true; // saved standing on the ground, so it does not start in a fall
		// Rects are in pixels from the bottom-left: move at the lower left, shoot at the lower
		// right with target and zoom stacked above it, and weapon change above move.
		pc.touchMove = Control(20, 20, 160, 160);
		pc.touchShoot = Control(620, 20, 160, 160);
		pc.target = Control(640, 200, 140, 100);
		pc.touchZoom = Control(680, 320, 100, 80);
		pc.weponchange = Control(20, 380, 80, 80);
		Player = pc;

		// The enemies: two zombies ahead, the second tougher and with a metal helmet, and a soldier to the left.
		Zombie("zombie1", new Vector3(0, 0, 14), player.transform);
		TPSA_AI_ZombieBehaviour armoured = Zombie("zombie2", new Vector3(12, 0, 24), player.transform);
		armoured.Life = 150;
		// The body box tops out at 1.8, and this helmet box is 0.25 tall, centred at 1.925, so it
		// spans 1.8 to 2.05, right on top of the body.
		GameObject helmet = Make("zombie2_helmet", new Vector3(0, 1.925f, 0), armoured.transform);
		helmet.tag = "Metal";
		// The array is rebuilt with the body collider still first and the helmet added after it.
		armoured.Colliders = new Collider[] { armoured.Colliders[0], Box(helmet, Vector3.zero, new Vector3(0.4f, 0.25f, 0.4f)) };
		GameObject soldierObject = Make("soldier", new Vector3(-5, 0, 0));
		Box(soldierObject, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
		soldierObject.AddComponent<Animation>();
		soldier enemy = soldierObject.AddComponent<soldier>();
		enemy.PController = pc;
		enemy.fire = new AnimationClip { name = "fire" };
		enemy.Life = 150;
		foreach (string part in new[] { "soldier_gun", "soldier_body", "soldier_dead", "soldier_head" }) { Make(part, Vector3.zero, soldierObject.transform); }
		// Child 2 is soldier_dead, by the order of the line above; it starts hidden.
		soldierObject.transform.GetChild(2).gameObject.SetActive(false);
		// The count 3 matches the two zombies and the one soldier built above.
		states.tootalenemykill = 3;

		// Pickups to the right, a jump object of each kind ahead to the left, and a cover wall ahead.
		Pickup("weaponpickup", new Vector3(3, 0, 0), TPSA_Object.Type.Weapon).WeaponId = 2;
		// Picking this up adds 2 boxes to every Rifle-type weapon, so the rifle goes from 2 boxes
		// to 4.
		TPSA_PickObject box = Pickup("bulletbox", new Vector3(3, 0, -3), TPSA_Object.Type.BulletBox);
		box.PickPosition = TPSA_PickPosition.Position.Middle;
		box.Quantity = 2;
		box.BulletType = TPSA_BulletType.Type.Rifle;
		// Each box centre sits at half its height (0.5, 0.4 and 1.25 below), so every obstacle
		// rests on the ground at y 0.
		JumpObject("jumpobject", new Vector3(-3, 0.5f, 6), new Vector3(2, 1, 0.4f), TPSA_Jump.Type.JumpOver);
		JumpObject("stepup", new Vector3(-7, 0.4f, 6), new Vector3(2, 0.8f, 2), TPSA_Jump.Type.StepUp);
		JumpObject("jumpwall", new Vector3(-11, 1.25f, 6), new Vector3(2, 2.5f, 0.4f), TPSA_Jump.Type.JumpWall);
		Box(Make("wall", new Vector3(4, 1.25f, 8)), Vector3.zero, new Vector3(3, 2.5f, 0.5f));
	}
}
