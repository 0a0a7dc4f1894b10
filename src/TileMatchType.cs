/// <summary>
/// What a line of matched tiles makes: three clears, four a stripe, T or L a T tile, five the rainbow tile.
/// </summary>
public enum TileMatchType
{
	NoMatch,
	Three,
	Four,
	TShape,
	Five
}
