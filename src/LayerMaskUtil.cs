using UnityEngine;

/// <summary>
/// Layer masks for the board's ray casts; the enum names are the engine's layer names.
/// </summary>
public static class LayerMaskUtil
{
	public static int GetRaycastLayer(LayerMaskEnum layer)
	{
		return 1 << LayerMask.NameToLayer(layer.ToString());
	}
}
