/*
 * Overrides Destroy with an empty body, so calling it changes nothing.
 */
using UnityEngine;

public class DestroyNormal : DestroyBase
{
    public override void Destroy (TileBehaviour sourceTile)
    {
    }
}
