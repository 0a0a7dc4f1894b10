/// <summary>
/// Points per kind of match and destruction, from Config/Score_Config.
/// </summary>
public class ScoreData
{
	public int matchNormal;
	public int destroySpecial;
	public int destroyT;
	public int destroyFive;
	public int destroyTwoSpecial;
	public int destroyTwoT;
	public int destroyTwoFive;
	public int destroySpecialAndT;
	public int destroySpecialAndFive;
	public int destroyTAndFive;
	public float defaultDogAttack;

	/// <summary>
	/// A blocker hit scores as a plain match.
	/// </summary>
	public int GetDestroyScoreByBlockerType(BlockerTypeEnum blockerType)
	{
		return matchNormal;
	}

	/// <summary>
	/// Damage a collected element or item does in a battle (Score_Config's attackScores; 0 if
	/// unlisted).
	/// </summary>
	public System.Collections.Generic.Dictionary<string, float> attackScores = new System.Collections.Generic.Dictionary<string, float>();

	public float GetAttackScoreByItemType(ItemTypeEnum itemType)
	{
		float value;
		return attackScores.TryGetValue(itemType.ToString(), out value) ? value : 0f;
	}
}
