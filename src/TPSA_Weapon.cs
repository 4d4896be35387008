using UnityEngine;

/// <summary>
/// One of the player's weapons, a child of its hand, shown while selected. For grenades BulletsLeft
/// counts the grenades left.
/// </summary>
public class TPSA_Weapon : MonoBehaviour
{
	public int WeaponId = 1;
	public bool Owned = true;
	public TPSA_BulletType.Type BulletType;
	public bool UseScope = false;
	public int BulletsLeft = 30;
	public int BulletsPerBox = 30;
	public int BulletBoxCount = 2;
	public float ShootTimeout = 0.1f;
	public float Damage = 20;
	public float Power = 10;
	public float Range = 100;
	public Transform LeftHandIK;
}
