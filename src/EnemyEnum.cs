/// <summary>
/// Enemies a battle level can have. Saved as an int.
/// </summary>
public enum EnemyEnum
{
	Evilness
}
