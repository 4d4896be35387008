/*
 * Checks the level HUD and how a level ends. Covered are the pause, resume, restart, main-menu,
 * rate and next buttons, Escape as a pause toggle, and the countdown timer. Also covered are
 * completion by kill count with the opl unlock, the soldier enemy and the player's death. Buttons
 * are hit by pressing Mouse0 at a projected screen point or by click commands. Results are read
 * from the scene, the static GAMEStates fields, Time, AudioListener and the log captured by
 * Game.Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void HudButtonsPauseResumeRestartLeaveAndRate()
	{
		Game.Start(1);
		Game.Frames(1);
		// Each ad request made at level start is logged once; Count compares whole trimmed log
		// lines.
		Assert.Equal(1, Game.Count("ad: Chartboost cacheInterstitial Default"));
		Assert.Equal(1, Game.Count("ad: Chartboost showInterstitial Default"));
		Assert.Equal(1, Game.Count("ad: admob removebannernative"));
		SpriteRenderer pause = Game.Get<SpriteRenderer>("pause");
		// The pause sprite is projected through the HUD camera so the press lands on it. The press
		// only tints it gray; the release restores white and opens the pause menu, which stops
		// time and mutes audio.
		Input.mousePosition = Game.Get<Camera>("uicam").WorldToScreenPoint(pause.transform.position);
		Game.Press(KeyCode.Mouse0);
		Assert.Equal(Color.gray, pause.color);
		Input.up.Add(KeyCode.Mouse0);
		Game.Frames(2);
		Assert.Equal(Color.white, pause.color);
		Assert.True(Game.Find("pausemenu") != null);
		Assert.Null(Game.Find("buttons"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Game.Run("click resume", "frames 1");
		Assert.Null(Game.Find("pausemenu"));
		Assert.True(Game.Find("buttons") != null);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);

		GAMEStates.killedEnimies = 2;
		// Restart reloads Level1 with the kill count and pause flag cleared and the buttons back.
		Game.Run("click pause", "click restart");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(0, GAMEStates.killedEnimies);
		Assert.False(GAMEStates.ispauseActive);
		Assert.True(Game.Find("buttons") != null);
		Game.Run("click pause", "click main-menu");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(6, Game.Count("ad: admob showinerstial"));

		Game.Start(1);
		Game.Frames(1);
		// The complete panel is switched on by hand so that its rate and next buttons can be
		// clicked.
		Game.Get<GAMEStates>("hud").complete.SetActive(true);
		Game.Run("click rate");
		Assert.StartsWith("market://details", Application.openedURL);
		Game.Run("click next");
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeTogglesPauseUntilAResultPanelShows()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Press(KeyCode.Escape);
		Assert.True(GAMEStates.ispauseActive);
		Assert.True(Game.Find("pausemenu") != null);
		Game.Press(KeyCode.Escape);
		Assert.False(GAMEStates.ispauseActive);
		// Once the level has failed and its panel shows, Escape no longer opens the pause menu.
		Game.Get<GAMEStates>("hud").isfailed();
		Game.Frames(30);
		Game.Press(KeyCode.Escape);
		Assert.True(Game.Find("failed") != null);
		Assert.Null(Game.Find("pausemenu"));
	}

	[Fact]
	public void TimerCountsDownWhilePlayingAndFailsTheLevelAtZero()
	{
		Game.Start(1);
		TimeScript timer = Game.Get<TimeScript>("hud");
		// One frame time is added, so after the first frame the timer reads 75.375 seconds. That
		// is 1 minute, 15 seconds and 37 whole hundredths, shown as "01:15:37". The count holds
		// while paused and moves only after the second Escape.
		timer.time = 75.375f + Engine.FrameTime;
		Game.Frames(1);
		TextMesh text = Game.Get<TextMesh>("timer");
		Assert.Equal("01:15:37", text.text);
		Game.Press(KeyCode.Escape, 20);
		Assert.Equal("01:15:37", text.text);
		Game.Press(KeyCode.Escape, 3);
		Assert.Equal("01:15:35", text.text);

		// At zero the buttons go within two frames, but the failed panel appears about 30 frames
		// later, with time stopped.
		timer.time = 0.01f;
		Game.Frames(2);
		Assert.Null(Game.Find("buttons"));
		Assert.Null(Game.Find("failed"));
		Game.Frames(29);
		Assert.True(Game.Find("failed") != null);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void KillingAllEnemiesCompletesTheLevelAndUnlocksTheNext()
	{
		Game.Start(3);
		PlayerPrefs.SetInt("opl", 1);
		// Three kills in level 3 hide the buttons at once and raise opl from 1 to 3; the complete
		// panel follows within 30 frames.
		GAMEStates.killedEnimies = 3;
		Game.Frames(1);
		Assert.Null(Game.Find("buttons"));
		Assert.Null(Game.Find("complete"));
		Assert.Equal(3, PlayerPrefs.GetInt("opl"));
		Game.Frames(30);
		Assert.True(Game.Find("complete") != null);

		foreach (int level in new[] { 2, 10 })
		{
			// With the kill count still 3, levels 2 and 10 also hide the buttons, but opl stays 3.
			Engine.LoadLevel(level);
			Game.Frames(1);
			Assert.True(Game.Find("buttons") == null);
			Assert.Equal(3, PlayerPrefs.GetInt("opl"));
		}
		// With opl at 3 the picker enables button 4 but not 5.
		Engine.LoadLevel(11);
		Game.Frames(1);
		Assert.True(Game.Get<BoxCollider>("4").enabled);
		Assert.False(Game.Get<BoxCollider>("5").enabled);
	}

	[Fact]
	public void SoldierActivatedBySightOrAHitShootsAndDiesAtOneHundredLife()
	{
		Game.Start(1);
		Game.Frames(1);
		soldier enemy = Game.Get<soldier>("soldier");
		// A 30-point hit wakes the soldier and brings its Life to 120.
		TPSA_Damage hit = new TPSA_Damage { collider = enemy.GetComponent<Collider>(), Damage = 30 };
		enemy.ReceiveDamage(hit);
		Assert.True(enemy.isact);
		Assert.Equal(120f, enemy.Life);
		enemy.isact = false;
		// At x 0.5 the soldier is not seen at yaw -90; at x 0 it is, and that wakes it.
		Game.Place(0.5f, 0, -90);
		Assert.False(enemy.isact);
		Game.Place(0, 0, -90);
		Assert.True(enemy.isact);
		// Within 39 frames the soldier fires and takes 4 health; 40 paused frames and the resuming
		// frame take nothing more.
		Game.Frames(39);
		Assert.Equal(96f, Game.Player.Health);
		Assert.Equal("fire", enemy.GetComponent<Animation>().playing);
		Game.Press(KeyCode.Escape, 40);
		Game.Press(KeyCode.Escape);
		Assert.Equal(96f, Game.Player.Health);

		// Two more hits kill it, count one kill and leave only child 2 active; the soldier is
		// removed 300 or 301 frames later.
		enemy.ReceiveDamage(hit);
		enemy.ReceiveDamage(hit);
		Assert.True(enemy.IsDead);
		Assert.Equal(1, GAMEStates.killedEnimies);
		Transform t = enemy.transform;
		Assert.Equal(new[] { false, false, true, false }, new[] { 0, 1, 2, 3 }.Select(i => t.GetChild(i).gameObject.activeSelf));
		Game.Frames(299);
		Assert.True(Game.Find("soldier") != null);
		Game.Frames(2);
		Assert.Null(Game.Find("soldier"));
	}

	[Fact]
	public void PlayerHitFromEitherSideAndDeathIntoTheRagdollFailTheLevel()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_PlayerController player = Game.Player;
		// A ray coming from z 5 toward -z gives HitSide 1 and takes 10 health.
		player.ReceiveDamage(new TPSA_Damage { Damage = 10, ray = new Ray(new Vector3(0, 1, 5), -Vector3.forward) });
		Assert.Equal(90f, player.Health);
		Assert.True(Game.Anim.GetBool("GetHit"));
		Assert.Equal(1, Game.Anim.GetInteger("HitSide"));
		Game.Run("anim player Hit 0 0.5", "frames 1");
		Assert.False(Game.Anim.GetBool("GetHit"));
		// A hit while the Hit state plays takes no health; after Idle, a hit from behind gives
		// HitSide -1.
		player.ReceiveDamage(new TPSA_Damage { Damage = 10, ray = new Ray(Vector3.zero, -Vector3.forward) });
		Assert.Equal(90f, player.Health);
		Game.Run("anim player Idle 0 0");
		player.ReceiveDamage(new TPSA_Damage { Damage = 10, ray = new Ray(new Vector3(0, 1, -5), Vector3.forward) });
		Assert.Equal(-1, Game.Anim.GetInteger("HitSide"));

		Game.Place(2, 3, 45);
		// A lethal hit hides the player and spawns a ragdoll posed like it, hand_r at the same
		// point; the buttons go a frame later.
		player.ReceiveDamage(new TPSA_Damage { Damage = 100, ray = new Ray(Vector3.zero, -Vector3.forward) });
		Assert.False(player.gameObject.activeSelf);
		Transform ragdoll = Game.Find("ragdoll(Clone)").transform;
		Assert.Equal(player.transform.FindChild("hand_r").position, ragdoll.FindChild("hand_r").position);
		Game.Frames(1);
		Assert.Null(Game.Find("buttons"));

		Game.Start(1);
		Game.Frames(1);
		// At health 2, an active soldier kills the player within 21 frames, which also hides the
		// buttons.
		Game.Player.Health = 2;
		Game.Get<soldier>("soldier").isact = true;
		Game.Frames(21);
		Assert.True(Game.Player.IsDead);
		Assert.Null(Game.Find("buttons"));
	}
}
