/// <summary>
/// A TPSA_PickObject is either a weapon to own or boxes of bullets.
/// </summary>
public class TPSA_Object
{
	public enum Type { Weapon, BulletBox }
}
