/*
 * Holds one named speed scheme's six pause values; TileConfigData copies the matching scheme's
 * values into its own fields.
 */
using UnityEngine;

[System.Serializable]
public class SpeedConfigModel 
{
    public SpeedConfigEnum speedScheme;

    public float spawnPause;

    public float dropPause;

    public float destroyPause;

    public float slidePause;

    public float slideCheckPause;

    public float matchCheckPause;
}
