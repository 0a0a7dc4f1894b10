/// <summary>
/// The tile leaves the board silently: no score, no events.
/// </summary>
public class TileKillState : TileDestroyState
{
	public TileKillState(TileBase owner) : base(owner)
	{
	}

	protected override bool Scores()
	{
		return false;
	}
}
