/// <summary>
/// How much each princess and witch attack takes from the other's health, from
/// Config/Damage_Config.
/// </summary>
public class DamageData
{
	public float Princess_Attack1Damage;
	public float Princess_Attack2Damage;
	public float Princess_Magic1Damage;
	public float Princess_Magic2Damage;
	public float Witch_Magic1Damage;
	public float Witch_Magic2Damage;
}
