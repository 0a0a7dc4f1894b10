/*
 * Declares the abstract Destroy method that subclasses implement for a source tile.
 */
using UnityEngine;

public abstract class DestroyBase
{
    public abstract void Destroy (TileBehaviour sourceTile);
}
