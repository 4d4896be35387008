/*
 * Checks that input reaches the animator, the player and the camera. Axes and the move control set
 * the speed parameters, and the mouse turns player and camera together. The touch controls are
 * drawn and switch weapons, and the camera's distance changes with aiming, pause and death.
 */
using UnityEngine;
using Xunit;

public class ControlTests
{
	[Fact]
	public void AxesAndTheMoveControlDriveTheSpeedsAndTheMouseTurnsThePlayer()
	{
		Game.Start(1);
		Game.Frames(1);
		// One frame of Vertical 1 gives a VerticalSpeed of 0.09, so the speed ramps, and 120
		// frames at 0 bring it back to exactly 0.
		Game.Run("axis Vertical 1", "frames 1");
		Assert.Equal(0.09f, Game.Anim.GetFloat("VerticalSpeed"), 4);
		Game.Run("axis Vertical 0", "frames 120");
		Assert.Equal(0f, Game.Anim.GetFloat("VerticalSpeed"));
		Game.Run("touch move 1 0", "frames 30");
		Assert.InRange(Game.Anim.GetFloat("HorizontalSpeed"), 0.99f, 1f);
		Assert.True(Game.Player.transform.position.x > 1f);

		// Mouse X sets Turn with the player's yaw matching the camera's; Vertical -1 clears Turn
		// and LeftShift sets it again.
		Game.Run("lift move", "axis Mouse X 1", "frames 20");
		Assert.True(Game.Anim.GetBool("Turn"));
		float yaw = Game.Player.transform.eulerAngles.y;
		Assert.Equal(Game.Player.PCamera.transform.eulerAngles.y, yaw, 3);
		Assert.InRange(yaw, 1f, 359f);
		Game.Run("axis Mouse X 0", "axis Vertical -1", "frames 5");
		Assert.False(Game.Anim.GetBool("Turn"));
		Game.Run("hold LeftShift", "frames 1");
		Assert.True(Game.Anim.GetBool("Turn"));
	}

	[Fact]
	public void TouchControlsAreDrawnWhilePlayingAndTheWeaponControlSwitches()
	{
		Game.Start(1);
		Game.Frames(1);
		// Five controls are drawn each playing frame, and none while Escape has the game paused.
		int drawn = GUI.drawCount;
		Game.Frames(1);
		Assert.Equal(5, GUI.drawCount - drawn);
		Game.Press(KeyCode.Escape);
		drawn = GUI.drawCount;
		Game.Frames(1);
		Assert.Equal(0, GUI.drawCount - drawn);
		Game.Press(KeyCode.Escape);
		// The weapon control switches on release: weapon 1 while touched, 3 after the lift.
		Game.Run("touch weapon", "frames 1");
		Assert.Equal(1, Game.Player.WeaponId);
		Game.Run("lift weapon", "frames 1");
		Assert.Equal(3, Game.Player.WeaponId);
	}

	[Fact]
	public void CameraStaysBehindComesCloserOnAimAndStopsWhilePausedOrWithThePlayerDead()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_PlayerCamera cam = Game.Player.PCamera;
		Game.Run("axis Mouse X 1", "frames 20", "axis Mouse X 0", "frames 1");
		// After turning, the camera sits 3 units behind LookAt along the player's forward; aiming
		// brings it to 1.5.
		Vector3 behind = cam.LookAt.position - Game.Player.transform.forward * 3;
		Assert.True(Vector3.Distance(behind, cam.transform.position) < 0.01f);
		Game.Run("hold Fire2", "frames 1");
		Assert.Equal(1.5f, Vector3.Distance(cam.LookAt.position, cam.transform.position), 3);
		float yaw = Game.Player.transform.eulerAngles.y;
		// Mouse X while paused turns neither player nor camera, and once the player is dead AimX
		// stops following the mouse.
		Game.Run("click pause", "axis Mouse X 1", "frames 30", "axis Mouse X 0", "click resume", "frames 1");
		Assert.Equal(yaw, Game.Player.transform.eulerAngles.y, 3);
		Assert.Equal(yaw, cam.transform.eulerAngles.y, 3);
		Game.Run("axis Mouse X 1", "frames 5", "axis Mouse X 0");
		Assert.NotEqual(yaw, Game.Player.transform.eulerAngles.y, 3);
		Game.Player.Health = 0;
		Game.Frames(1);
		float aimX = cam.AimX;
		Game.Run("axis Mouse X 1", "frames 5");
		Assert.Equal(aimX, cam.AimX);
	}
}
