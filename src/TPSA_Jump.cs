/// <summary>
/// How the player passes a TPSA_JumpObject: over it, up onto it, or up a wall.
/// </summary>
public class TPSA_Jump
{
	public enum Type { JumpOver, StepUp, JumpWall }
}
