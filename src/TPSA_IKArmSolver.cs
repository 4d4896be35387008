using UnityEngine;

/// <summary>
/// While active, keeps the left-hand bone on the selected weapon's LeftHandIK after the frame's
/// animation.
/// </summary>
public class TPSA_IKArmSolver : MonoBehaviour
{
	public bool IsActive = false;
	public Transform LeftHand;
	public TPSA_WeaponController Weapons;

	void LateUpdate() {
		TPSA_Weapon weapon = Weapons.CurrentSelectedWeapon;
		if (IsActive && weapon != null && weapon.LeftHandIK != null) {
			LeftHand.position = weapon.LeftHandIK.position;
			LeftHand.rotation = weapon.LeftHandIK.rotation;
		}
	}
}
