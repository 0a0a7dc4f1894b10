/// <summary>
/// The engine layers the board casts on; the names are the layer names.
/// </summary>
public enum LayerMaskEnum
{
	Tile,
	TileContainer
}
