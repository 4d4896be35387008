/// <summary>
/// The attack a weapon makes; bullet boxes use it to match weapons.
/// </summary>
public class TPSA_BulletType
{
	public enum Type { Melee, Grenade, Pistol, Rifle }
}
