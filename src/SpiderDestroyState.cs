/// <summary>
/// Destroys the web as a plain tile is destroyed; its cell is no longer spidered.
/// </summary>
public class SpiderDestroyState : TileDestroyState
{
	public SpiderDestroyState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object d)
	{
		TileContainerBase container = tile.GetCurrentContainer();
		if (container != null)
		{
			container.isSpidered = false;
		}
		base.OnEnter(d);
	}
}
