/*
 * Each frame, casts a 5-unit ray forward from half a unit above this object, logs whatever it hits
 * and activates the soldier on a collider named "soldier".
 */
using UnityEngine;

public class charterscript1 : MonoBehaviour
{
	private Transform my;

	private RaycastHit hit;

	private void Start()
	{
		this.my = base.transform;
	}

	private void Update()
	{
		Vector3 forward = base.transform.TransformDirection(Vector3.forward);
		Debug.DrawRay(base.transform.position + base.transform.up * 0.5f, forward, Color.red);
		if (Physics.Raycast(base.transform.position + base.transform.up * 0.5f, forward, out this.hit, 5f))
		{
			print(this.hit.collider.name);
			if (this.hit.collider.name == "soldier")
			{
				this.hit.collider.gameObject.GetComponent<soldier>().solderActive();
			}
		}
	}
}
