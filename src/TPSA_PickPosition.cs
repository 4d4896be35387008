/// <summary>
/// Height named by a TPSA_PickObject's PickPosition: down, middle or up.
/// </summary>
public class TPSA_PickPosition
{
	public enum Position { Down, Middle, Up }
}
