using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level scene's rules for the board: how many colours spawn, the odds of each colour and of
/// each tile type within a colour, whether ice and stone are targets, the level kind, and whether
/// a collider mask covers the board at the start.
/// </summary>
public class ConditionConfig : MonoBehaviour
{
	public static ConditionConfig Instance { get; private set; }

	public int tileElementCount = 6;
	public bool collectIce;
	public bool collectStone;
	public bool hasColliderMask;
	public LevelEnum levelType = LevelEnum.NoBattle;

	public List<SpawnProbablityObject> tileProbablityList = new List<SpawnProbablityObject>();
	public List<SpawnColorProbablityObject> tileColorProbablityList = new List<SpawnColorProbablityObject>();

	void Awake()
	{
		Instance = this;
	}

	public bool IsSpecialTileInTileColorConfig(TileTypeEnum tileType)
	{
		foreach (SpawnColorProbablityObject color in tileColorProbablityList)
		{
			foreach (SpawnColorProbablityObject.TileTypeProbablity odds in color.tileProbablityList)
			{
				if (odds.tileType == tileType && odds.probablity > 0f)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A colour among the first tileElementCount, weighted by tileProbablityList (equal odds for
	/// colours it leaves out).
	/// </summary>
	public TileElementEnum RandomElement()
	{
		int count = Mathf.Clamp(tileElementCount, 1, 6);
		float[] weights = new float[count];
		float total = 0f;
		for (int i = 0; i < count; i++)
		{
			weights[i] = 1f;
			foreach (SpawnProbablityObject odds in tileProbablityList)
			{
				if ((int)odds.element == i + 1)
				{
					weights[i] = odds.probablity;
				}
			}
			total += weights[i];
		}
		float pick = Random.Range(0f, total);
		for (int i = 0; i < count; i++)
		{
			if (pick < weights[i])
			{
				return (TileElementEnum)(i + 1);
			}
			pick -= weights[i];
		}
		return (TileElementEnum)count;
	}

	/// <summary>
	/// The type a new tile of that colour takes: one of the colour's tileProbablityList entries by
	/// its odds, else Normal.
	/// </summary>
	public TileTypeEnum RandomTileType(TileElementEnum element)
	{
		foreach (SpawnColorProbablityObject color in tileColorProbablityList)
		{
			if (color.colorType != element)
			{
				continue;
			}
			float pick = Random.Range(0f, 1f);
			foreach (SpawnColorProbablityObject.TileTypeProbablity odds in color.tileProbablityList)
			{
				if (pick < odds.probablity)
				{
					return odds.tileType;
				}
				pick -= odds.probablity;
			}
		}
		return TileTypeEnum.Normal;
	}
}
