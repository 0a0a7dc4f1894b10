/// <summary>
/// Drop and destroy states set Unfilled when no tile is reserved.
/// </summary>
public enum TileContainerStateEnum
{
	Filled,
	Unfilled
}
