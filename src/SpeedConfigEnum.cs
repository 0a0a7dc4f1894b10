/// <summary>
/// Three speed settings; declaration order gives Slow 0, Normal 1, Fast 2.
/// </summary>
public enum SpeedConfigEnum
{
	Slow,
	Normal,
	Fast
}
