using UnityEngine;

/// <summary>
/// Third-person camera looking at the player's LookAt point from behind. The mouse turns AimX, and
/// the player faces AimX * -0.8, so the camera orbits to stay behind it. AimTarget stands where the
/// camera's centre ray meets something, or AimRange along it.
/// </summary>
public class TPSA_PlayerCamera : MonoBehaviour
{
	public Transform Player;
	public Transform LookAt;
	public Transform AimTarget;
	public bool CanControll = true;
	public bool IsAimed = false;
	public bool IsCrouched = false;
	public float AimX = 0;
	public float AimY = 0;
	public float Sensitivity = 5;
	public float MinY = -40;
	public float MaxY = 60;
	public float Distance = 3;
	public float AimDistance = 1.5f;
	public float CrouchDrop = 0.5f;
	public float AimRange = 100;

	void Update() {
		// A dead player is either flagged through CanControll or deactivated; a paused level takes no mouse.
		if (!CanControll || !Player.gameObject.activeSelf || GAMEStates.ispauseActive) { return; }
		AimX -= Input.GetAxis ("Mouse X") * Sensitivity;
		AimY = Mathf.Clamp (AimY - Input.GetAxis ("Mouse Y") * Sensitivity, MinY, MaxY);
	}

	void LateUpdate() {
		Vector3 target = LookAt.position;
		if (IsCrouched) { target.y -= CrouchDrop; }
		transform.rotation = Quaternion.Euler (AimY, AimX * -0.8f, 0);
		transform.position = target - transform.forward * (IsAimed ? AimDistance : Distance);
		// The centre ray starts past the player, so that it does not meet the player itself.
		Vector3 start = target + transform.forward * 0.6f;
		RaycastHit hit;
		AimTarget.position = Physics.Raycast (start, transform.forward, out hit, AimRange) ? hit.point : start + transform.forward * AimRange;
	}

	/// <summary>
	/// While free, the player's controller stops turning the player, and AimX turns the camera alone.
	/// Handing the turn back sets AimX to the player's facing, so the player does not jump.
	/// </summary>
	public void SetFreeRotation(bool free) {
		if (!free) {
			float yaw = AimX * -0.8f;
			yaw += Mathf.DeltaAngle (yaw, Player.eulerAngles.y);
			AimX = yaw / -0.8f;
		}
	}
}
