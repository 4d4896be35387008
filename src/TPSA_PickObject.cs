using UnityEngine;

/// <summary>
/// Something the player picks up with E. While the player stands within Reach, it sets the player's
/// CanPickup and hands itself on with SetPickObject; when the player moves away, CanPickup is cleared.
/// </summary>
public class TPSA_PickObject : MonoBehaviour
{
	public TPSA_PickPosition.Position PickPosition;
	public TPSA_Object.Type type;
	public int WeaponId;
	public int Quantity = 1;
	public TPSA_BulletType.Type BulletType;
	public float Reach = 1.5f;
	private bool inReach = false;

	void Update() {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player == null) { return; }
		TPSA_PlayerController controller = player.GetComponent<TPSA_PlayerController> ();
		bool near = Vector3.Distance (player.transform.position, transform.position) <= Reach;
		if (near) {
			controller.CanPickup = true;
			controller.SetPickObject (this);
		} else if (inReach) {
			controller.CanPickup = false;
		}
		inReach = near;
	}
}
