using UnityEngine;

/// <summary>
/// A zombie's ears: while Active, HearSteps is on while the player moves within Range, and
/// SoundSourcePosition is where it was heard.
/// </summary>
public class TPSA_AI_Ears : MonoBehaviour
{
	public bool Active = true;
	public float Range = 6;
	public bool HearSteps = false;
	public Vector3 SoundSourcePosition;

	void Update() {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		HearSteps = false;
		if (Active && player != null) {
			TPSA_PlayerController controller = player.GetComponent<TPSA_PlayerController> ();
			bool moving = controller.CurrentSpeed != 0 || controller.CurrentHorizontalSpeed != 0;
			HearSteps = moving && Vector3.Distance (player.transform.position, transform.position) <= Range;
		}
		if (HearSteps) {
			SoundSourcePosition = player.transform.position;
		}
	}
}
