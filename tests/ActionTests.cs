/*
 * Drives the player's context actions by key: E picks up or vaults, X takes cover, G heals and
 * Space rolls. Each case starts level 1, runs a frame, and uses Place to stand the player at a
 * spot and yaw before pressing. Anim commands put the player's animator into a named state at a
 * given point, so steps keyed to how far a state has played can be checked. An Idle command resets
 * it before the next action.
 */
using UnityEngine;
using Xunit;

public class ActionTests
{
	[Fact]
	public void EAtAPickupTakesItPartWayThroughThePickObjectState()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Press(KeyCode.E);
		// Nothing is in reach at the start, so E sets no pickup flag; Place then moves the player
		// to the weapon pickup at x 2.
		Assert.False(Game.Anim.GetBool("PickDown"));
		Game.Place(2, 0, 0);
		Game.Press(KeyCode.E);
		Assert.True(Game.Anim.GetBool("PickDown"));
		// At 0.4 of PickObject the flag has cleared but the weapon is still 1; the swap to weapon
		// 2 and the removal of the pickup only happen by 0.5.
		Game.Run("anim player PickObject 0 0.4", "frames 1");
		Assert.False(Game.Anim.GetBool("PickDown"));
		Assert.Equal(1, Game.Player.WeaponId);
		Game.Run("anim player PickObject 0 0.5", "frames 1");
		Assert.Equal(2, Game.Player.WeaponId);
		Assert.Null(Game.Find("weaponpickup"));

		Game.Run("anim player Idle 0 0");
		// The bullet box at (3, -2) sets PickMiddle rather than PickDown, and taking it leaves the
		// first weapon with four boxes.
		Game.Place(3, -2, 0);
		Game.Press(KeyCode.E);
		Assert.True(Game.Anim.GetBool("PickMiddle"));
		Game.Run("anim player PickObject 0 0.5", "frames 1");
		Assert.Equal(4, Game.Weapons.Weapons[0].BulletBoxCount);
		Assert.Null(Game.Find("bulletbox"));
	}

	[Fact]
	public void EFacingAJumpObjectVaultsFacingItsFace()
	{
		Game.Start(1);
		Game.Frames(1);
		// The yaw of 200 is not kept: the vault turns the player to face along -z, toward the jump
		// object.
		Game.Place(-3, 6.9f, 200);
		Game.Press(KeyCode.E);
		Assert.True(Game.Anim.GetBool("JumpOver"));
		Assert.True(Vector3.Distance(-Vector3.forward, Game.Player.transform.forward) < 0.001f);
		// With Mouse X held, the player still faces -z during the jump and the collider shrinks to
		// 0.15. By 0.7 it is back to 1.8, and one frame later the held mouse turns the player
		// again.
		Game.Run("axis Mouse X 1", "anim player Jump 0 0.2", "frames 1");
		Assert.Equal(0.15f, Game.Player.PCollider.height);
		Assert.True(Vector3.Distance(-Vector3.forward, Game.Player.transform.forward) < 0.001f);
		Game.Run("anim player Jump 0 0.7", "frames 1");
		Assert.Equal(1.8f, Game.Player.PCollider.height);
		Game.Frames(1);
		Assert.False(Vector3.Distance(-Vector3.forward, Game.Player.transform.forward) < 0.001f);

		foreach (string type in new[] { "StepUp", "JumpWall" })
		{
			Game.Start(1);
			Game.Frames(1);
			Transform obstacle = Game.Find(type.ToLower()).transform;
			// Half the box depth comes off the obstacle's centre z, so the player stands 0.7 short
			// of its near face; from yaw 20 both actions turn the player to face +z.
			Game.Place(obstacle.position.x, obstacle.position.z - obstacle.GetComponent<BoxCollider>().size.z / 2 - 0.7f, 20);
			Game.Press(KeyCode.E);
			Assert.True(Game.Anim.GetBool(type));
			Assert.True(Vector3.Distance(Vector3.forward, Game.Player.transform.forward) < 0.001f);
		}
	}

	[Fact]
	public void XAtAWallTakesCoverAndWSpaceOrSLeaveIt()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Place(4, 7.4f, 10);
		Game.Press(KeyCode.X);
		Assert.True(Game.Anim.GetBool("InCover"));
		Assert.True(Game.Anim.GetBool("StartCover"));
		Assert.True(Vector3.Distance(Vector3.forward, Game.Player.transform.forward) < 0.001f);
		// Five frames of Mouse X do not turn the player in cover, and at x 4 the cover side is 0.
		Game.Run("axis Mouse X 1", "frames 5", "axis Mouse X 0");
		Assert.True(Vector3.Distance(Vector3.forward, Game.Player.transform.forward) < 0.001f);
		Assert.Equal(0, Game.Anim.GetInteger("CoverSide"));
		Game.Press(KeyCode.S);
		Assert.False(Game.Anim.GetBool("InCover"));

		Game.Run("anim player Cover 0 0.2", "frames 1", "anim player Idle 0 0");
		// At the same z, x 5 gives CoverSide 1 and x 3 gives -1; W leaves cover with EvadeSide 0.
		Game.Place(5, 7.4f, 0);
		Game.Press(KeyCode.X);
		Assert.Equal(1, Game.Anim.GetInteger("CoverSide"));
		Game.Press(KeyCode.W);
		Assert.False(Game.Anim.GetBool("InCover"));
		Assert.Equal(0, Game.Anim.GetInteger("EvadeSide"));

		Game.Run("anim player Cover 0 0.2", "frames 1", "anim player Idle 0 0");
		Game.Place(3, 7.4f, 0);
		Game.Press(KeyCode.X);
		Assert.Equal(-1, Game.Anim.GetInteger("CoverSide"));
		// Space after Horizontal -1 leaves cover with EvadeSide -1 and sets no Roll, unlike Space
		// outside cover.
		Game.Run("axis Horizontal -1", "frames 2");
		Game.Press(KeyCode.Space);
		Assert.False(Game.Anim.GetBool("InCover"));
		Assert.Equal(-1, Game.Anim.GetInteger("EvadeSide"));
		Assert.False(Game.Anim.GetBool("Roll"));
	}

	[Fact]
	public void GUsesABandageForHalfOfMaxHealthOnceAHeal()
	{
		Game.Start(1);
		Game.Frames(1);
		Game.Press(KeyCode.G, 2);
		Assert.False(Game.Anim.GetBool("Heal"));
		Game.Player.Health = 30;
		Game.Press(KeyCode.G, 2);
		Assert.True(Game.Anim.GetBool("Heal"));
		Game.Run("anim player Heal 2 0.6", "frames 5");
		// 30 plus half of a maximum of 100 gives 80, and one bandage is left.
		Assert.Equal(80f, Game.Player.Health);
		Assert.Equal(1, Game.Player.Bandages);

		Game.Run("anim player Idle 2 0", "frames 1");
		// 90 plus 50 is held at 100; after this second heal, G at health 50 no longer sets Heal.
		Game.Player.Health = 90;
		Game.Press(KeyCode.G, 2);
		Game.Run("anim player Heal 2 0.6", "frames 1", "anim player Idle 2 0", "frames 1");
		Assert.Equal(100f, Game.Player.Health);
		Game.Player.Health = 50;
		Game.Press(KeyCode.G, 2);
		Assert.False(Game.Anim.GetBool("Heal"));
	}

	[Fact]
	public void SpaceRollsToTheHorizontalSideDroppingAim()
	{
		Game.Start(1);
		Game.Frames(1);
		// Space while aiming rolls to side -1 and drops the aim; the Roll flag clears by 0.1 of
		// the Roll state.
		Game.Run("hold Fire2", "axis Horizontal -1", "frames 5");
		Assert.True(Game.Anim.GetBool("Aim"));
		Game.Press(KeyCode.Space);
		Assert.True(Game.Anim.GetBool("Roll"));
		Assert.Equal(-1, Game.Anim.GetInteger("RollSide"));
		Assert.False(Game.Anim.GetBool("Aim"));
		Game.Run("anim player Roll 0 0.1", "frames 1");
		Assert.False(Game.Anim.GetBool("Roll"));
	}
}
