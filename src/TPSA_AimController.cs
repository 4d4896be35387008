using UnityEngine;

/// <summary>
/// While Active, turns the upper-body bone toward the camera's AimTarget after the frame's animation.
/// </summary>
public class TPSA_AimController : MonoBehaviour
{
	public bool Active = false;
	public Transform Spine;
	public TPSA_PlayerCamera PCamera;

	void LateUpdate() {
		if (Active) {
			Spine.LookAt (PCamera.AimTarget);
		}
	}
}
