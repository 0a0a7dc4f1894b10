using UnityEngine;

/// <summary>
/// A marker in the level scene that places part of the HUD over the board.
/// </summary>
public class CollectTilePos : MonoBehaviour
{
}
