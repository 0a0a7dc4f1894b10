/// <summary>
/// Four directions of movement, plus None for when there is no direction.
/// </summary>
public enum MoveDirectionEnum
{
	None,
	Up,
	Down,
	Left,
	Right
}
