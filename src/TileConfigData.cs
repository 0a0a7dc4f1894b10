/*
 * Holds inspector-set tuning values for falling, swapping and sliding tiles, hints, and
 * per-blocker depth offsets. On Awake it scans speedSchemes and copies the pause values of the
 * scheme whose speedScheme equals speedMode into its own pause fields.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TileConfigData : MonoBehaviour 
{
    public SpeedConfigEnum speedMode;

    public List<SpeedConfigModel> speedSchemes;

    public int rowCountMax = 8;

    public float tileDropInitSpeed; //起始速度

    public float tileDropMaxSpeed = 100f; //最大速度 100f

    public float tileDropGravity = 200f; //重力加速度 200f

    public float tileDropSpeed = 2f; //速度 2f

    public float tileDropDamp = 0.3f; //反弹系数 0.3f

    public float tileRayLength = 20f; //消除射线长度 20f

    public float tileSwapSpeed = 0.15f; //交换速度 0.15f

    public float tileSlideDelay = 0.05f; // 0.05f

    public float blockerIceLayer;
    /// <summary>
    /// The offsets step down by 0.1 per kind from -0.1 to -1.2, with the tile layer at -0.3, so
    /// each kind gets its own value; blockerIceLayer defaults to 0.
    /// </summary>
    public float blockerHeavyIceLayer = -0.1f; //-0.1

    public float tileLayer = -0.3f; //-0.3f
    public float blockerCrackedStoneLayer = -0.5f; //-0.5f
    public float blockerStoneLayer = -0.6f; //-0.6f
    public float blockerCageLayer = -0.7f; //-0.7f
    public float blockerChameleonLayer = -0.8f; //-0.8f
    public float blockerSpiderWebLayer = -0.9f; //-0.9f
    public float blockerQuickSandLayer = -1f; //-1f 
    public float blockerColorStarLayer = -1.1f; //-1.1f 
    public float blockerRockLayer = -1.2f; //-1.2f 


    /// <summary>
    /// These six fields are overwritten in Awake when a scheme matches speedMode; with no match
    /// they keep their inspector values.
    /// </summary>
    public float spawnPause;

    public float dropPause;

    public float destroyPause;

    public float slidePause;

    public float slideCheckPause;

    public float matchCheckPause;

    public float hintTime = 1f;


    void Awake()
    {
        // The loop does not break, so if several schemes share speedMode, the last one in the list
        // wins.
        foreach (var config in speedSchemes)
        {
            if (config.speedScheme == speedMode)
            {
                AssignSpeedConfig(config);
            }
        }
    }

    void AssignSpeedConfig(SpeedConfigModel info)
    {
        spawnPause = info.spawnPause;
        dropPause = info.dropPause;
        destroyPause = info.destroyPause;
        slidePause = info.slidePause;
        slideCheckPause = info.slideCheckPause;
        matchCheckPause = info.matchCheckPause;
    }
}
