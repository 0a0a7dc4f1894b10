/*
 * Base for blocker behaviours, which are plain objects owned by a Blocker rather than components.
 * It keeps the floating-score template and finds the container under the owner with a forward ray.
 * Its two spawn routines run when a blocker's container is cleared. They ask spawners for tiles
 * and walk the containers below until a solid, caged or obstacle container stops the walk.
 * Subclasses set ownerBlocker before calling GetCurrentContainer, GetScoreData or either spawn
 * routine.
 */
using UnityEngine;
/**********
 * 
 *  Changes to one elementary block when interacting
 *  
 * */ 
public abstract class BlockerBase
{

    public delegate void BlockerHitHandler();
    public event BlockerHitHandler OnBlockerHit;
    public event BlockerHitHandler OnBlockerDestroyed;
    /// <summary>
    /// The default of 10 stands until a subclass's InitDurability sets another value, as
    /// BlockerCage sets 1.
    /// </summary>
    public int durability = 10;
    public Blocker ownerBlocker;
    public bool destroied;
    private RayCaster _rayCaster;
    protected tk2dSprite _blockerSprite;
    protected Transform _transform;
    protected TileStateMachine _stateMachine;
    public int blockerZ;
    /// <summary>
    /// Container found by the last spawn routine; HaveCapInColumn reads it, so one of those
    /// routines must have run first.
    /// </summary>
    protected TileContainerBase m_currentTileContainerBase;
    protected int m_scanTileWallContainerLayerMask;
    protected EffectLibrary effect;
    protected int comboScore;
    protected ShowScore showScore;
    protected FloatScoreData _templateScoreData;

    /// <summary>
    /// Builds the score display and the template that GetScoreData clones; a subclass must call it
    /// before showing scores, as BlockerCage does in its constructor.
    /// </summary>
    public void Init()
    {
        showScore = new ShowScore();
        _templateScoreData = new FloatScoreData();
        _templateScoreData.sizeFactor = 0.8f;
        _templateScoreData.floatSpeed = 0.5f;
        _templateScoreData.fadeInTime = 0.15f;
        _templateScoreData.displayTime = 0.7f;
        _templateScoreData.fadeOutTime = 0.25f;
    }

    /// <summary>
    /// Starts from a clone of the template and prefixes a plus sign, so "30" becomes "+30". The
    /// score is placed at the container under the owner.
    /// </summary>
    protected FloatScoreData GetScoreData(string content)
    {
        FloatScoreData templateScoreData = new FloatScoreData();
        templateScoreData = _templateScoreData.Clone();
        templateScoreData.content = "+" + content;
        templateScoreData.blocker = ownerBlocker;
        templateScoreData.position = GetCurrentContainer().GetPosition();
        return templateScoreData;
    }

    public abstract void InitDurability();
    public abstract void Hit();
    public abstract void Destroy();
    /// <summary>
    /// Looks up the RayCaster among the owner's children on every call; returns null when nothing
    /// is hit or no RayCaster exists.
    /// </summary>
    protected TileContainerBase GetCurrentContainer()
    {
        _rayCaster = ownerBlocker.transform.GetComponentInChildren<RayCaster>();
        m_scanTileWallContainerLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
        TileContainerBase tileWallContainerBase = null;
        if (_rayCaster != null)
        {
            RaycastHit2D hit = _rayCaster.CastRayForward(m_scanTileWallContainerLayerMask);
            if (hit.collider != null)
            {
                tileWallContainerBase = hit.collider.GetComponent<TileContainerBase>();
            }
        }
        else
        {
            Debug.LogError("ray caster not inited.");
        }
        return tileWallContainerBase;
    }

    /// <summary>
    /// True as soon as any container above is an obstacle, solid, spidered or caged, and an empty
    /// upward array gives false. With a cap, the spawn routines request nothing.
    /// </summary>
    public bool HaveCapInColumn()
    {
        bool cap = false;
        TileContainerBase[] containers = m_currentTileContainerBase.upwardContainers;
        foreach (TileContainerBase c in containers)
        {
            if (c.isObstacle || c.containerType == TileContainerTypeEnum.Solid || c.isSpidered || c.isCaged)
            {
                cap = true;
                break;
            }
        }
        return cap;
    }

    /// <summary>
    /// Requests a refill for this container and marks it triggered, then walks the downward
    /// containers in order. A Normal container gets a request if it is unfilled with no registered
    /// tile. A filled one gets a request if its tile beside the spawner is not ColorStar, QuickSand
    /// or SpiderWeb and passes TestDestroyState. triggeredToSpawn keeps any container from being
    /// requested twice.
    /// </summary>
    protected void TriggerToSpawnAll()
    {
        m_currentTileContainerBase = GetCurrentContainer();
        // The spawner is resolved lazily; if InitCurrentSpawner finds none, nothing is requested.
        if (m_currentTileContainerBase.currentSpawner == null)
        {
            m_currentTileContainerBase.InitCurrentSpawner();
        }
        if (m_currentTileContainerBase.currentSpawner != null)
        {
            bool cap = HaveCapInColumn();
            if (!cap)
            {
                m_currentTileContainerBase.currentSpawner.OnContainerTileDestroy(m_currentTileContainerBase);
                m_currentTileContainerBase.triggeredToSpawn = true;
                TileContainerBase[] downContainers = m_currentTileContainerBase.downwardContainers;
                if (downContainers != null && downContainers.Length > 0)
                {
                    // Example: below are Normal unfilled, Normal filled with a tile passing
                    // TestDestroyState, Solid, then Normal unfilled. The first two get requests,
                    // the walk stops at Solid, and the fourth is never reached. Non-Normal
                    // containers that are not blocking are passed over.
                    foreach (TileContainerBase c in downContainers)
                    {
                        if (c.containerType == TileContainerTypeEnum.Solid || c.isCaged || c.isObstacle)
                        {
                            break;
                        }
                        if (c.containerType == TileContainerTypeEnum.Normal)
                        {
                            if (c.containerState == TileContainerStateEnum.Unfilled)
                            {
                                if (c.registeredTile == null && !c.triggeredToSpawn)
                                {
                                    c.currentSpawner.OnContainerTileDestroy(c);
                                    c.triggeredToSpawn = true;

                                }
                            }
                            else
                            {
                                Tile tileBeSpawner = c.GetCurrentTileBesideSpawner();
                                if (tileBeSpawner != null)
                                {
                                    if (tileBeSpawner.currentTile != null)
                                    {
                                        if (tileBeSpawner.tileType != TileTypeEnum.ColorStar && tileBeSpawner.tileType != TileTypeEnum.QuickSand && tileBeSpawner.tileType != TileTypeEnum.SpiderWeb && tileBeSpawner.tileType != TileTypeEnum.QuickSand && tileBeSpawner.currentTile.TestDestroyState() && c.registeredTile == null && !c.triggeredToSpawn)
                                        {
                                            c.currentSpawner.OnContainerTileDestroy(c);
                                            c.triggeredToSpawn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same walk as TriggerToSpawnAll, but this container itself gets no request and is not marked
    /// triggered; only the containers below are served.
    /// </summary>
    protected void CageTriggerToSpawnAll()
    {
        m_currentTileContainerBase = GetCurrentContainer();
        if (m_currentTileContainerBase.currentSpawner == null)
        {
            m_currentTileContainerBase.InitCurrentSpawner();
        }
        if (m_currentTileContainerBase.currentSpawner != null)
        {
            bool cap = HaveCapInColumn();
            if (!cap)
            {

                TileContainerBase[] downContainers = m_currentTileContainerBase.downwardContainers;
                if (downContainers != null && downContainers.Length > 0)
                {
                    foreach (TileContainerBase c in downContainers)
                    {
                        if (c.containerType == TileContainerTypeEnum.Solid || c.isCaged || c.isObstacle)
                        {
                            break;
                        }
                        if (c.containerType == TileContainerTypeEnum.Normal)
                        {
                            if (c.containerState == TileContainerStateEnum.Unfilled)
                            {
                                if (c.registeredTile == null && !c.triggeredToSpawn)
                                {
                                    c.currentSpawner.OnContainerTileDestroy(c);
                                    c.triggeredToSpawn = true;

                                }
                            }
                            else
                            {
                                Tile tileBeSpawner = c.GetCurrentTileBesideSpawner();
                                if (tileBeSpawner != null)
                                {
                                    if (tileBeSpawner.currentTile != null)
                                    {
                                        if (tileBeSpawner.tileType != TileTypeEnum.ColorStar && tileBeSpawner.tileType != TileTypeEnum.QuickSand && tileBeSpawner.tileType != TileTypeEnum.SpiderWeb && tileBeSpawner.tileType != TileTypeEnum.QuickSand && tileBeSpawner.currentTile.TestDestroyState() && c.registeredTile == null && !c.triggeredToSpawn)
                                        {
                                            c.currentSpawner.OnContainerTileDestroy(c);
                                            c.triggeredToSpawn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
