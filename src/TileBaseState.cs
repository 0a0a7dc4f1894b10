/// <summary>
/// One state of a tile: what it does on entering, each frame and on leaving.
/// </summary>
public class TileBaseState
{
	protected Tile tile;
	protected TileBase tileBase;

	public TileBaseState()
	{
	}

	public TileBaseState(TileBase owner)
	{
		tileBase = owner;
		tile = owner._tile;
	}

	protected TileConfigData config
	{
		get { return TileGameManager.Instance.configData; }
	}

	public virtual void OnEnter(object data)
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnExit()
	{
	}
}
