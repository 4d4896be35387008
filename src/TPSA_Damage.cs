using UnityEngine;

/// <summary>
/// One hit, sent with ReceiveDamage to what it meets.
/// </summary>
public class TPSA_Damage
{
	public RaycastHit hit;
	public Collider collider;
	public Ray ray;
	public float Damage;
	public float Power;
}
