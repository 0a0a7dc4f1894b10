/// <summary>
/// The time bomb's sprite for each colour.
/// </summary>
public enum TimeBombElementEnum
{
	TimedBombFire,
	TimedBombFlower,
	TimedBombMarshroom,
	TimedBombSun,
	TimedBombTree,
	TimedBombWater
}
