/// <summary>
/// Destroys the tile as a plain tile is destroyed.
/// </summary>
public class QuickSandDestroyState : TileDestroyState
{
	public QuickSandDestroyState(TileBase owner) : base(owner)
	{
	}
}
