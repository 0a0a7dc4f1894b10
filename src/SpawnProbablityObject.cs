/*
 * Serializable pairing of one tile element with a float probability.
 */
using UnityEngine;

[System.Serializable]
public class SpawnProbablityObject 
{
    public TileElementEnum element;

    public float probablity;
}
