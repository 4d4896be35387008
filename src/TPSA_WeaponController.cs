/*
 * Keeps the player's weapon array, with selected as the index of the weapon shown (-1 for none);
 * Show keeps CurrentSelectedWeapon and the player's WeaponId in step with it. Selection, pickups,
 * WhileShooting, WhileReloading and MeleeAttack change the weapons on request. Each frame Update
 * tests whether something is right in front of the weapon, sets the main camera's field of view,
 * and calls the player's HitEnemyWithMelee at most once per swing. Every hit, whether from a gun,
 * a grenade or a swing, goes out through SendDamage as a ReceiveDamage message.
 */
using UnityEngine;

/// <summary>
/// Holds the player's weapons, shows only the selected one, and fires, reloads, throws and swings it
/// for TPSA_PlayerController.
/// </summary>
public class TPSA_WeaponController : MonoBehaviour
{
	public TPSA_Weapon[] Weapons;
	public TPSA_PlayerCamera PCamera;
	public AudioClip ShootAudio;
	public AudioClip EmptyAudio;
	public float MinimumDistance = 0.5f;
	public float FieldOfView = 60;
	public float ScopeFieldOfView = 20;
	public bool ActivateScope = false;
	public bool ReachMinimumDistance = false;
	public TPSA_Weapon CurrentSelectedWeapon;
	/// <summary>
	/// Starting at -1 makes the first SelectNextWeapon look at index 0 first.
	/// </summary>
	private int selected = -1;
	private bool meleeLanded = false;
	private TPSA_PlayerController player;
	private AudioSource audioSource;
	/// <summary>
	/// This hash is compared with the tagHash of the current base-layer state, so any animator
	/// state tagged Attack counts as a swing.
	/// </summary>
	private int AttackHashTag = Animator.StringToHash ("Attack");

	void Awake() {
		player = GetComponent<TPSA_PlayerController> ();
		audioSource = GetComponent<AudioSource> ();
	}

	void Update() {
		RaycastHit hit;
		// This is true when something lies within MinimumDistance (0.5) straight ahead of the
		// selected weapon.
		ReachMinimumDistance = CurrentSelectedWeapon != null && Physics.Raycast (CurrentSelectedWeapon.transform.position, transform.forward, out hit, MinimumDistance);
		// The scope field of view applies only while ActivateScope is set and the weapon has
		// UseScope, which here means the rifle: 20 degrees, otherwise 60.
		Camera.main.fieldOfView = ActivateScope && CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope ? ScopeFieldOfView : FieldOfView;

		// A melee swing hits what stands within reach in front of the player, once a swing.
		bool swinging = player.IsAttacking || player.PAnimator.GetCurrentAnimatorStateInfo (0).tagHash == AttackHashTag;
		// Clearing the flag once the swing ends lets the next swing land a hit again.
		if (!swinging) {
			meleeLanded = false;
		} else if (!meleeLanded && CurrentSelectedWeapon != null && CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Melee) {
			if (Physics.Raycast (transform.position + Vector3.up * 1.2f, transform.forward, out hit, CurrentSelectedWeapon.Range)) {
				meleeLanded = true;
				player.HitEnemyWithMelee (hit.collider.gameObject, hit);
			}
		}
	}

	public void SelectNextWeapon() {
		Select (1);
	}

	public void SelectPrevWeapon() {
		Select (-1);
	}

	// Steps from the selected weapon to the next one the player owns; none owned selects none.
	void Select(int step) {
		for (int i = 1; i <= Weapons.Length; i++) {
			// C#'s % keeps the sign, so Length is added back before the second %. For example,
			// with 4 weapons, selected 0 and step -1, i 1 gives (-1 % 4 + 4) % 4 = 3.
			int index = ((selected + step * i) % Weapons.Length + Weapons.Length) % Weapons.Length;
			if (Weapons [index].Owned) {
				Show (index);
				return;
			}
		}
		// With no weapon owned, or an empty array, everything is hidden and the player's WeaponId
		// becomes 0.
		Show (-1);
	}

	void Show(int index) {
		selected = index;
		for (int i = 0; i < Weapons.Length; i++) {
			Weapons [i].gameObject.SetActive (i == index);
		}
		CurrentSelectedWeapon = index < 0 ? null : Weapons [index];
		player.WeaponId = index < 0 ? 0 : CurrentSelectedWeapon.WeaponId;
	}

	/// <summary>
	/// The selected index and CurrentSelectedWeapon are left unchanged here.
	/// </summary>
	public void DeactivateAllWeapons() {
		foreach (TPSA_Weapon weapon in Weapons) {
			weapon.gameObject.SetActive (false);
		}
	}

	public void PickUpWeapon(int id) {
		for (int i = 0; i < Weapons.Length; i++) {
			if (Weapons [i].WeaponId == id) {
				Weapons [i].Owned = true;
				// Every weapon with a matching id is owned and shown in turn, so with duplicate
				// ids the last one stays selected.
				Show (i);
			}
		}
	}

	public void PickBulletBox(int quantity, TPSA_BulletType.Type type) {
		foreach (TPSA_Weapon weapon in Weapons) {
			if (weapon.BulletType == type) {
				// The boxes go to every weapon of that type, not only the selected one.
				weapon.BulletBoxCount += quantity;
			}
		}
	}

	/// <summary>
	/// A gun fires one shot from the weapon toward the camera's AimTarget; grenades are thrown from
	/// the camera's LookAt point with the player's starting velocity. With nothing left it clicks empty.
	/// </summary>
	public void WhileShooting() {
		TPSA_Weapon weapon = CurrentSelectedWeapon;
		// This needs a selected weapon. The knife has 0 bullets, so shooting with it only clicks
		// empty.
		if (weapon.BulletsLeft <= 0) {
			audioSource.PlayOneShot (EmptyAudio);
			return;
		}
		weapon.BulletsLeft--;
		audioSource.PlayOneShot (ShootAudio);
		if (weapon.BulletType == TPSA_BulletType.Type.Grenade) {
			GameObject thrown = new GameObject ("grenade");
			thrown.transform.position = PCamera.LookAt.position;
			TPSA_Grenade grenade = thrown.AddComponent<TPSA_Grenade> ();
			grenade.Velocity = player.GetStartingVelocity ();
			grenade.Damage = weapon.Damage;
			grenade.Power = weapon.Power;
			return;
		}
		Vector3 origin = weapon.transform.position;
		// The ray starts at the weapon but points at the camera's aim point, so shots follow the
		// screen centre, up to the weapon's Range.
		Ray ray = new Ray (origin, PCamera.AimTarget.position - origin);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, weapon.Range)) {
			SendDamage (hit.collider.gameObject, hit.collider, hit, ray, weapon.Damage, weapon.Power);
		}
	}

	public void WhileReloading() {
		TPSA_Weapon weapon = CurrentSelectedWeapon;
		// Reloading throws away what was left: 5 left with 2 boxes becomes 30 left with 1 box.
		// With no boxes, nothing changes.
		if (weapon.BulletBoxCount > 0) {
			weapon.BulletBoxCount--;
			weapon.BulletsLeft = weapon.BulletsPerBox;
		}
	}

	public void MeleeAttack(GameObject gm, RaycastHit hit) {
		// The ray uses the same origin and direction as the melee raycast in Update.
		Ray ray = new Ray (transform.position + Vector3.up * 1.2f, transform.forward);
		SendDamage (gm, hit.collider, hit, ray, CurrentSelectedWeapon.Damage, CurrentSelectedWeapon.Power);
	}

	public static void SendDamage(GameObject target, Collider collider, RaycastHit hit, Ray ray, float damage, float power) {
		TPSA_Damage dmg = new TPSA_Damage ();
		dmg.hit = hit;
		dmg.collider = collider;
		dmg.ray = ray;
		dmg.Damage = damage;
		dmg.Power = power;
		// The message reaches the target and then its parents, so a hit on zombie2's helmet
		// reaches the zombie. Targets with no receiver, like the ground, are skipped without
		// error.
		target.SendMessageUpwards ("ReceiveDamage", dmg, SendMessageOptions.DontRequireReceiver);
	}
}
