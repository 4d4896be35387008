using UnityEngine;

/// <summary>
/// An obstacle the player can pass with E; JumpType names how.
/// </summary>
public class TPSA_JumpObject : MonoBehaviour
{
	public TPSA_Jump.Type JumpType;
}
