/// <summary>
/// The colour star's sprite for each colour.
/// </summary>
public enum BlockerElementEnum
{
	StartFire,
	StartFlower,
	StartMashroom,
	StartSun,
	StartTree,
	StartWater
}
