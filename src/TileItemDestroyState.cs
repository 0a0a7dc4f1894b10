/// <summary>
/// The item leaves the board; one that reached the item receiver counts as collected. Its
/// going scores nothing and sets off nothing around it.
/// </summary>
public class TileItemDestroyState : TileDestroyState
{
	public TileItemDestroyState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object d)
	{
		base.OnEnter(d);
		if (tile.inItemReciever)
		{
			tile.inItemReciever = false;
			TileGameManager.Instance.IncreaseItemCount(tile.itemType);
		}
	}

	protected override bool Scores()
	{
		return false;
	}
}
