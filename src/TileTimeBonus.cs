/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does; destroyed in a
/// timed level it gives the player five more seconds.
/// </summary>
public class TileTimeBonus : TileNormal
{
	public TileTimeBonus(Tile tile) : base(tile)
	{
	}

	public override void GoDestroyState(object data)
	{
		LevelInfoData level = TileGameManager.Instance.levelInfoData;
		if (!TestDestroyState() && level != null && level.countType == CountEnum.Times)
		{
			TileGameManager.Instance.AwardTime(5);
		}
		base.GoDestroyState(data);
	}
}
