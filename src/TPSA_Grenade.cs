using UnityEngine;

/// <summary>
/// A thrown grenade. It flies under gravity one physics step at a time, as
/// TPSA_PlayerController.GetTrajectoryPoint predicts, stops where it meets something, and when its
/// fuse runs out sends damage to every collider within Radius.
/// </summary>
public class TPSA_Grenade : MonoBehaviour
{
	public Vector3 Velocity;
	public float Damage = 100;
	public float Power = 50;
	public float Radius = 5;
	public float Fuse = 2.5f;
	private Vector3 gravity = new Vector3 (0, -9.8f, 0);
	private bool landed = false;

	void FixedUpdate() {
		Fuse -= Time.fixedDeltaTime;
		if (Fuse <= 0) {
			Explode ();
		} else if (!landed) {
			Velocity += gravity * Time.fixedDeltaTime;
			Vector3 step = Velocity * Time.fixedDeltaTime;
			RaycastHit hit;
			if (Physics.Raycast (transform.position, step, out hit, step.magnitude)) {
				transform.position = hit.point;
				landed = true;
			} else {
				transform.position += step;
			}
		}
	}

	void Explode() {
		enabled = false;
		foreach (Collider c in Physics.OverlapSphere (transform.position, Radius)) {
			Ray ray = new Ray (transform.position, c.bounds.center - transform.position);
			TPSA_WeaponController.SendDamage (c.gameObject, c, default(RaycastHit), ray, Damage, Power);
		}
		Destroy (gameObject);
	}
}
