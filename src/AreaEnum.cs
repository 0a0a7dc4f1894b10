/// <summary>
/// Map areas, for the area codes "01" to "05" in order.
/// </summary>
public enum AreaEnum
{
	VillageArea,
	OceanArea,
	SwampArea,
	VolcanoArea,
	MountainArea,
	None
}
