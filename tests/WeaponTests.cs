/*
 * Checks weapon handling: aiming with Fire2, firing with Fire1, reloads, the scope, switching,
 * grenade throws and knife swings. Alpha2 steps the owned weapons 1, 3, 4 and round again, and
 * Alpha1 steps the other way. So from the rifle, one Alpha2 reaches the knife and two reach the
 * grenades.
 */
using UnityEngine;
using Xunit;

public class WeaponTests
{
	[Fact]
	public void Fire2AimsAGunNotTheKnifeAndHoldsGrenades()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Run("hold Fire2", "frames 1");
		// Aiming sets the animator flag, the camera's aim and the aim controller together.
		Assert.True(Game.Anim.GetBool("Aim"));
		Assert.True(Game.Player.PCamera.IsAimed);
		Assert.True(Game.Player.AimController.Active);
		Game.Run("free Fire2", "frames 1");
		Assert.False(Game.Anim.GetBool("Aim"));
		Game.Run("hold Fire2", "frames 1");
		// With Fire2 still held, the knife does not aim; the grenades set Grenade instead of
		// aiming.
		Game.Run("key Alpha2", "frames 2");
		Assert.False(Game.Player.IsAimed);
		Assert.False(Game.Player.IsHoldingGrenade);
		Game.Run("key Alpha2", "frames 2");
		Assert.False(Game.Player.IsAimed);
		Assert.True(Game.Anim.GetBool("Grenade"));
	}

	[Fact]
	public void HoldingFire1AimedShootsOncePerTimeoutAtWhatIsOnTheLine()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Game.Get<TPSA_AI_ZombieBehaviour>("zombie1");
		Game.Run("hold Fire2", "hold Fire1", "frames 60");
		// Sixty frames of fire leave 20 or 21 of 30 bullets, and zombie1 goes from 60 to 35 Life.
		Assert.InRange(Game.Weapons.CurrentSelectedWeapon.BulletsLeft, 20, 21);
		Assert.Equal(35f, zombie.Life);

		soldier enemy = Game.Get<soldier>("soldier");
		Game.Run("free Fire1");
		// Facing the soldier from x 2, one shot wakes it and takes its Life from 150 to 125.
		Game.Place(2, 0, -90);
		Assert.False(enemy.isact);
		Game.Run("hold Fire1", "frames 1");
		Assert.True(enemy.isact);
		Assert.Equal(125f, enemy.Life);
	}

	[Fact]
	public void AnEmptyGunReloadsFromABoxAndWithoutOneFiresOnEmpty()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_Weapon rifle = Game.Weapons.CurrentSelectedWeapon;
		rifle.BulletsLeft = 0;
		// With bullets at 0 and boxes left, the first firing frame reloads to 30 and uses a box.
		Game.Run("hold Fire2", "hold Fire1", "frames 1");
		Assert.Equal(30, rifle.BulletsLeft);
		Assert.Equal(1, rifle.BulletBoxCount);
		TPSA_AI_ZombieBehaviour zombie = Game.Get<TPSA_AI_ZombieBehaviour>("zombie1");
		rifle.BulletsLeft = 0;
		rifle.BulletBoxCount = 0;
		// With no bullets or boxes, ten frames of fire leave zombie1 at 60 and play the empty
		// sound.
		Game.Frames(10);
		Assert.Equal(0, rifle.BulletsLeft);
		Assert.Equal(60f, zombie.Life);
		Assert.Equal("empty", Game.Player.GetComponent<AudioSource>().played[0].name);
	}

	[Fact]
	public void MiddleMouseOrTheZoomControlTogglesTheScopeOfAScopedGunOnly()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Run("hold Fire2", "frames 1");
		Game.Press(KeyCode.Mouse2);
		// Mouse2 while aiming narrows the view to 20; a touch and lift of the zoom control widen
		// it back to 60. Weapon 2 does not take the scope.
		Assert.Equal(20f, Camera.main.fieldOfView);
		Game.Run("touch zoom", "frames 1", "lift zoom", "frames 1");
		Assert.Equal(60f, Camera.main.fieldOfView);
		Game.Weapons.PickUpWeapon(2);
		Game.Press(KeyCode.Mouse2);
		Assert.False(Game.Weapons.ActivateScope);
	}

	[Fact]
	public void Alpha1AndAlpha2CycleTheOwnedWeapons()
	{
		Game.Start(1);
		Game.Frames(1);
		Assert.Equal(1, Game.Player.WeaponId);
		Assert.True(Game.Find("rifle") != null);
		// The rifle object leaves the scene once weapon 4 is selected.
		foreach (int id in new[] { 3, 4, 1 })
		{
			Game.Press(KeyCode.Alpha2);
			Assert.Equal(id, Game.Player.WeaponId);
		}
		Game.Press(KeyCode.Alpha1);
		Assert.Equal(4, Game.Player.WeaponId);
		Assert.Same(Game.Weapons.Weapons[3], Game.Weapons.CurrentSelectedWeapon);
		Assert.Null(Game.Find("rifle"));
	}

	[Fact]
	public void AGrenadeFollowsThePredictedArcAndBlastsTheZombieNearTheAimPoint()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Game.Get<TPSA_AI_ZombieBehaviour>("zombie1");
		// Alpha1 picks the grenades, Mouse Y -2 tips the aim, and Fire2 shows the prediction line;
		// its starting velocity has no x part.
		Game.Run("key Alpha1", "axis Mouse Y -2", "frames 1", "axis Mouse Y 0", "hold Fire2", "frames 2");
		LineRenderer line = Game.Player.PredictionLine;
		Assert.True(line.enabled);
		Assert.InRange(line.positions.Length, 2, 179);
		Assert.Equal(0f, Game.Player.GetStartingVelocity().x, 4);
		// One throw leaves 2 grenades. The grenade lands at the line's last z, to whole units, and
		// that last point lies at height 0. Zombie1 is still unhurt then; 60 frames later it is
		// dead and the grenade is gone.
		Game.Run("hold Fire1", "frames 1", "anim player Grenade 0 0.2", "frames 120");
		Assert.Equal(2, Game.Weapons.CurrentSelectedWeapon.BulletsLeft);
		GameObject grenade = Game.Find("grenade");
		Vector3 landed = grenade.transform.position;
		Assert.Equal(line.positions[line.positions.Length - 1].z, landed.z, 0);
		Assert.Equal(0f, line.positions[line.positions.Length - 1].y, 3);
		Assert.Equal(60f, zombie.Life);
		Game.Run("free Fire1", "frames 60");
		Assert.True(zombie.IsDead);
		Assert.Null(Game.Find("grenade"));
	}

	[Fact]
	public void AKnifeSwingHitsTheZombieInReachOnceASwing()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Game.Get<TPSA_AI_ZombieBehaviour>("zombie1");
		zombie.transform.position = new Vector3(0, 0, 1.2f);
		zombie.Life = 300;
		// Zombie1 stands 1.2 ahead with 300 Life; ten frames of a held swing take 40 only once,
		// and a new press takes another 40.
		Game.Run("key Alpha2", "frames 1", "hold Fire1", "frames 10");
		Assert.True(Game.Anim.GetBool("Attack"));
		Assert.Equal(260f, zombie.Life);
		Game.Run("free Fire1", "frames 1", "hold Fire1", "frames 1");
		Assert.Equal(220f, zombie.Life);
	}
}
