/*
 * Lists, for one tile element, tile types each paired with a float probability. The nested class
 * is also serializable, so Unity shows both in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnColorProbablityObject 
{
    public TileElementEnum colorType;

    public List<TileTypeProbablity> tileProbablityList;

    [System.Serializable]
    public class TileTypeProbablity
    {
        public TileTypeEnum tileType;

        public float probablity;

        public TileTypeProbablity(TileTypeEnum tt, float pb)
        {
            tileType = tt;
            probablity = pb;
        }
    }
}
