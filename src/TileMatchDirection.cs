/// <summary>
/// The axis of a match's longest line, which picks the stripe it makes.
/// </summary>
public enum TileMatchDirection
{
	None,
	Horizontal,
	Vertical
}
