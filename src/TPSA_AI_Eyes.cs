using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zombie's eyes: while Active, each frame casts a fan of Rays rays across Angle degrees ahead of
/// the head, up to Range, and keeps what they meet in frontHits.
/// </summary>
public class TPSA_AI_Eyes : MonoBehaviour
{
	public bool Active = true;
	public float Range = 10;
	public float Angle = 60;
	public int Rays = 7;
	public List<RaycastHit> frontHits = new List<RaycastHit> ();

	void Update() {
		if (!Active) { return; }
		frontHits.Clear ();
		for (int i = 0; i < Rays; i++) {
			Vector3 direction = Quaternion.Euler (0, Angle * i / (Rays - 1) - Angle / 2, 0) * transform.forward;
			RaycastHit hit;
			if (Physics.Raycast (transform.position, direction, out hit, Range)) {
				frontHits.Add (hit);
			}
		}
	}
}
