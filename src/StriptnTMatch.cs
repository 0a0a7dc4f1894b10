/*
 * Clears a band three cells wide along the row and the column through a tile that set off a
 * special-plus-T combination, then frees the board once every lane has finished.
 * DoubleSpecialMerge is the only entry point. It works out twelve ray start points, adds the combo
 * item and score, and hands off to DoubleSpecialMergeRoutine. That routine destroys the centre
 * tile and fills one queue per lane from rays cast outward. The six horizontal lanes are drained
 * first and the six vertical lanes only after every horizontal flag is set, each lane destroying
 * one container and then waiting two frames before the next. The global isDoubleSpecial flag and
 * the tile's destroying flag stay raised until both phases report done, plus a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each instance is built for one tile and drives its merge. Lanes report that they are finished
/// through twelve bool fields, which start false and are only ever set to true in this class, so
/// each wait predicate can first succeed only after every lane of its phase has run out or stopped.
/// </summary>
public class StriptnTMatch : DoubleSpecialMatchBase
{
    /// <summary>
    /// Taken from the tile in the constructor; all twelve lane casts go through it.
    /// </summary>
    private RayCaster _raycaster;
    /// <summary>
    /// The state data given to DoubleSpecialMerge; every lane passes it to
    /// ProcessDestroyByContainer for each container it tries to destroy.
    /// </summary>
    private TileStateData _unspawnData;

    /// <summary>
    /// Completion flags, one per lane. Left and right lanes use T, M and B for the rows above,
    /// through and below the centre, matching the +y, 0 and -y offsets in InitExtraPosition. Up and
    /// down lanes use L, M and R for the columns at -x, 0 and +x. A flag becomes true when its
    /// queue runs empty or when a destroy attempt returns false.
    /// </summary>
    private bool leftM;
    private bool leftT;
    private bool leftB;
    private bool rightT;
    private bool rightM;
    private bool rightB;
    private bool upL;
    private bool upM;
    private bool upR;
    private bool downL;
    private bool downM;
    private bool downR;

    /// <summary>
    /// Containers found by each lane's raycast, in the order the cast returned them; only
    /// containers of type Normal are queued. Each Unspawn method dequeues only from its own queue.
    /// A lane that stops early clears its queue and sets the field to null.
    /// </summary>
    private Queue<TileContainerBase> _leftContainersT = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _leftContainersM = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _leftContainersB = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _rightContainersT = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _rightContainersM = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _rightContainersB = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _upwardContainersL = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _upwardContainersM = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _upwardContainersR = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _downwardContainersL = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _downwardContainersM = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _downwardContainersR = new Queue<TileContainerBase>();
    /// <summary>
    /// Start points for the outer lanes, offset from the middle points filled by InitRayPosition;
    /// they stay at zero until InitExtraPosition runs.
    /// </summary>
    private Vector3 leftRayCastPointT = Vector3.zero;
    private Vector3 leftRayCastPointB = Vector3.zero;
    private Vector3 rightRayCastPointT = Vector3.zero;
    private Vector3 rightRayCastPointB = Vector3.zero;
    private Vector3 upRayCastPointL = Vector3.zero;
    private Vector3 upRayCastPointR = Vector3.zero;
    private Vector3 downRayCastPointL = Vector3.zero;
    private Vector3 downRayCastPointR = Vector3.zero;
    /// <summary>
    /// Bound in DoubleSpecialMerge and polled by ScheduledTaskManager.WaitUntil. They must be
    /// assigned before DoubleSpecialMergeRoutine runs, because that routine and UnspawnHorizontal
    /// hand them to WaitUntil straight away.
    /// </summary>
    private UntilTaskPredicate _waitHorizontalDele;
    private UntilTaskPredicate _waitVerticalDele;
    /// <summary>
    /// Set by the phase predicates once a whole phase has finished. The phase methods reset them to
    /// false before starting their lanes, and WaitDestroyToBeDone reads both to decide when the
    /// busy flags can be lowered.
    /// </summary>
    private bool horizontalDone = false;
    private bool verticalDone = false;
    private UntilTaskPredicate _waitDestroyDele;
   
    /// <summary>
    /// Caches the tile's container at construction, so the neighbour lists read by the Leftover
    /// methods belong to the container the tile held when this object was made. Init runs before
    /// that container is read.
    /// </summary>
    public StriptnTMatch(Tile tile)
    {
        this._tile = tile;
        this.Init();
        this._currentContainer = this._tile.GetCurrentContainer();
        this._raycaster = this._tile.GetRayCaster();
        this.effect = EffectLibrary.GetInstance();
    }

    /// <summary>
    /// Order matters here. InitRayPosition must run before InitExtraPosition, because the outer
    /// points are offsets of the middle points it fills. Both must run before the routine casts
    /// from them. The delegates must be bound before the routine schedules waits on them. The item
    /// counter and combo score are added once, before any tile is destroyed.
    /// </summary>
    public override void DoubleSpecialMerge(TileStateData data)
    {
        _unspawnData = data;
        InitRayPosition();
        InitExtraPosition();
        _waitHorizontalDele = WaitHorizontalToBeDone;
        _waitVerticalDele = WaitVerticalToBeDone;
        _waitDestroyDele = WaitDestroyToBeDone;
        TileGameManager.Instance.IncreaseItemCount(ItemTypeEnum.MatchSpecialAndT);
        // The configured points are passed through GetComboScore, and its result is what gets
        // added to the score count. The centre tile's own data.score is set separately in
        // DoubleSpecialMergeRoutine.
        int score = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.destroySpecialAndT);
        TileGameManager.Instance.IncreaseScoreCount(score);
        DoubleSpecialMergeRoutine(data);
    }
  
    /// <summary>
    /// Shifts each middle start point by one tile across its lane's axis. For example, with a tile
    /// size of (1, 1) and a left middle point of (-1, 0, 0), the top and bottom left points become
    /// (-1, 1, 0) and (-1, -1, 0). With an up middle point of (0, 1, 0), the left and right up
    /// points become (-1, 1, 0) and (1, 1, 0).
    /// </summary>
    private void InitExtraPosition()
    {
        leftRayCastPointT = _leftRayCastPoint + new Vector3(0, _tile.GetTileSize().y, 0);
        leftRayCastPointB = _leftRayCastPoint + new Vector3(0, -_tile.GetTileSize().y, 0);
        rightRayCastPointT = _rightRayCastPoint + new Vector3(0, _tile.GetTileSize().y, 0);
        rightRayCastPointB = _rightRayCastPoint + new Vector3(0, -_tile.GetTileSize().y, 0);
        upRayCastPointL = _upRayCastPoint + new Vector3(-_tile.GetTileSize().x, 0, 0);
        upRayCastPointR = _upRayCastPoint + new Vector3(_tile.GetTileSize().x, 0, 0);
        downRayCastPointL = _downRayCastPoint + new Vector3(-_tile.GetTileSize().x, 0, 0);
        downRayCastPointR = _downRayCastPoint + new Vector3(_tile.GetTileSize().x, 0, 0);
    }

    /// <summary>
    /// Destroys the centre tile, collects all twelve lanes and starts the horizontal phase. Release
    /// of the busy flags is scheduled at the end, and the method returns without waiting for any of
    /// it.
    /// </summary>
    private void DoubleSpecialMergeRoutine(TileStateData data)
    {
        // Both flags are raised before anything is destroyed and are lowered only from the delayed
        // callback at the end, so the board reads as busy for the whole sequence.
        TileGameManager.Instance.isDoubleSpecial = true;
        _tile.destroying = true;
        // The normal match score is written into the data object before the centre tile is
        // destroyed with it, and before any lane uses _unspawnData.
        data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
        _tile.Destruct(data);
        effect.PlayHorizontalEffect(_tile.GetPosition());
        // Every lane block follows the same pattern. It makes the queue anew (a lane that stopped
        // early left it null) and casts 30 units from the lane's start point against _cLayerMask.
        // For each hit whose container is Normal, it registers the container as being processed,
        // flags its ground column as changed and queues it. Containers of other types are left out
        // of the lane and never touched by it.
        _leftContainersT = new Queue<TileContainerBase>();
        RaycastHit2D[] hitLeftT = _raycaster.CastRayLeftAll(leftRayCastPointT, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitLeftT)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                // Every lane container is registered before any is destroyed, so the whole band is
                // claimed up front. Each lane releases its containers one at a time as it passes
                // them, and the Leftover methods release the rest if the lane stops early.
                AddContainterToProcessList(container);
                // Set for every queued cell, whether or not that cell is later destroyed or
                // skipped.
                container.groundContainer.column.changed = true;
                _leftContainersT.Enqueue(container);
            }
        }
        // Middle row to the left, cast from the unshifted point filled by InitRayPosition.
        _leftContainersM = new Queue<TileContainerBase>();
        RaycastHit2D[] hitLeftM = _raycaster.CastRayLeftAll(_leftRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitLeftM)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _leftContainersM.Enqueue(container);
            }
        }
        // Row below the centre, to the left.
        _leftContainersB = new Queue<TileContainerBase>();
        RaycastHit2D[] hitLeftB = _raycaster.CastRayLeftAll(leftRayCastPointB, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitLeftB)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _leftContainersB.Enqueue(container);
            }
        }
        // Right-hand rows, taken in the same top, middle, bottom order as the left-hand ones.
        _rightContainersT = new Queue<TileContainerBase>();
        RaycastHit2D[] hitRightT = _raycaster.CastRayRightAll(rightRayCastPointT, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitRightT)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _rightContainersT.Enqueue(container);
            }
        }
        _rightContainersM = new Queue<TileContainerBase>();
        RaycastHit2D[] hitRightM = _raycaster.CastRayRightAll(_rightRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitRightM)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _rightContainersM.Enqueue(container);
            }
        }
        _rightContainersB = new Queue<TileContainerBase>();
        RaycastHit2D[] hitRightB = _raycaster.CastRayRightAll(rightRayCastPointB, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitRightB)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _rightContainersB.Enqueue(container);
            }
        }
        // Vertical lanes are collected now along with the horizontal ones, although they are
        // drained only after the horizontal phase. Their containers therefore stay claimed in the
        // process list for the whole horizontal phase.
        _upwardContainersL = new Queue<TileContainerBase>();
        RaycastHit2D[] hitUpwardL = _raycaster.CastRayUpAll(upRayCastPointL, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitUpwardL)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _upwardContainersL.Enqueue(container);
            }
        }
        _upwardContainersM = new Queue<TileContainerBase>();
        RaycastHit2D[] hitUpwardM = _raycaster.CastRayUpAll(_upRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitUpwardM)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _upwardContainersM.Enqueue(container);
            }
        }
        _upwardContainersR = new Queue<TileContainerBase>();
        RaycastHit2D[] hitUpwardR = _raycaster.CastRayUpAll(upRayCastPointR, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitUpwardR)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _upwardContainersR.Enqueue(container);
            }
        }
        // Downward columns: left, middle, right.
        _downwardContainersL = new Queue<TileContainerBase>();
        RaycastHit2D[] hitDownwardL = _raycaster.CastRayDownAll(downRayCastPointL, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitDownwardL)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _downwardContainersL.Enqueue(container);
            }
        }
        _downwardContainersM = new Queue<TileContainerBase>();
        RaycastHit2D[] hitDownwardM = _raycaster.CastRayDownAll(_downRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitDownwardM)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _downwardContainersM.Enqueue(container);
            }
        }
        _downwardContainersR = new Queue<TileContainerBase>();
        RaycastHit2D[] hitDownwardR = _raycaster.CastRayDownAll(downRayCastPointR, 30f, _cLayerMask);
        foreach (RaycastHit2D rh in hitDownwardR)
        {
            TileContainerBase container = rh.collider.GetComponent<TileContainerBase>();
            if (container.containerType == TileContainerTypeEnum.Normal)
            {
                AddContainterToProcessList(container);
                container.groundContainer.column.changed = true;
                _downwardContainersR.Enqueue(container);
            }
        }
        // Starts the six horizontal lanes; UnspawnHorizontal itself schedules the vertical phase
        // once they finish.
        UnspawnHorizontal();
        // Polled until both phases are done. After a further 0.05 seconds, the global
        // double-special flag and the tile's destroying flag are cleared; this is the only place
        // either is lowered.
        ScheduledTaskManager.main.WaitUntil(_waitDestroyDele).Then(() =>
        {
            ScheduledTaskManager.main.WaitFor(0.05f).Then(() =>
            {
                  TileGameManager.Instance.isDoubleSpecial = false;
                  _tile.destroying = false;
            });
        });
    }    
    /// <summary>
    /// Drains the middle-left lane one container at a time, in queue order. A cell that needs no
    /// work is removed from the process list, and the method recurses at once in the same frame. A
    /// cell that is destroyed is released two frames later, and the recursion resumes then.
    /// Example: a lane of empty, Item, normal, normal costs no frames for the first two cells and
    /// two frames each for the last two, four frames in all. An empty queue or a false result from
    /// ProcessDestroyByContainer sets leftM.
    /// </summary>
    private void UnspawnLeftM()
    {
        if (_leftContainersM.Count > 0)
        {
            TileContainerBase container = _leftContainersM.Dequeue();
            Tile tile = container.GetCurrentTile();
            // With no tile, the cell matters only if it holds blockers; a null or empty blocker
            // list means there is nothing to clear there.
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    // A true result continues the lane after a two-frame pause; a false result
                    // ends the lane.
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            // The container stays in the process list until the pause has passed,
                            // and only then is the next one dequeued.
                            RemoveContainerFromProcessList(container);
                            UnspawnLeftM();
                        });
                    }
                    else
                    {
                        // Stopping path. This container, and through KillTilesLeftMLeftover every
                        // container in the centre's leftContainers list, are dropped from the
                        // process list, so cells past the stopping point are not left claimed.
                        RemoveContainerFromProcessList(container);
                        KillTilesLeftMLeftover();
                        _leftContainersM.Clear();
                        // After this the queue field is null and the flag is set. No callback is
                        // pending for this lane, so UnspawnLeftM is not reached again in this run.
                        _leftContainersM = null;
                        leftM = true;
                    }
                }
                else
                {
                    // An empty cell with no blockers is released and skipped with no frame delay.
                    RemoveContainerFromProcessList(container);
                    UnspawnLeftM();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                // Item tiles, and tiles already in a destroy or slide state, are released and
                // skipped without a destroy call.
                RemoveContainerFromProcessList(container);
                UnspawnLeftM();
            }
            else
            {
                // An ordinary tile goes through the same destroy-then-pause-or-stop logic as a
                // cell that holds only blockers.
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        UnspawnLeftM();
                    });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftMLeftover();
                    _leftContainersM.Clear();
                    _leftContainersM = null;
                    this.leftM = true;
                }
            }
        }
        else
        {
            // An empty queue finishes the lane at once. This includes a lane whose raycast found
            // no Normal containers, or a lane that has skipped or destroyed all of them.
            leftM = true;
        }
    }
    /// <summary>
    /// Row above the centre, to the left: same steps as UnspawnLeftM, but on _leftContainersT,
    /// releasing leftovers through KillTilesLeftTLeftover and setting leftT.
    /// </summary>
    private void UnspawnLeftT()
    {
        if (_leftContainersT.Count > 0)
        {
            TileContainerBase container = _leftContainersT.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    // Blockers in a tileless cell are destroyed through the same container call
                    // used for tiles.
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                            {
                                // The callback captures this container, so it is this container
                                // that is released once the two frames have passed.
                                RemoveContainerFromProcessList(container);
                                UnspawnLeftT();
                            });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the upper neighbour's left-hand containers, since this lane
                        // runs along the row above the centre.
                        KillTilesLeftTLeftover();
                        _leftContainersT.Clear();
                        _leftContainersT = null;
                        this.leftT = true;
                    }
                }
                else
                {
                    // Each skip recurses on the same call stack, so a run of skipped cells adds
                    // one stack frame per cell until a destroy or the end of the queue.
                    RemoveContainerFromProcessList(container);
                    UnspawnLeftT();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                // A tile that is already destroying or sliding is assumed to be handled elsewhere,
                // so this lane only drops its claim on the cell.
                RemoveContainerFromProcessList(container);
                UnspawnLeftT();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnLeftT();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftTLeftover();
                    _leftContainersT.Clear();
                    _leftContainersT = null;
                    this.leftT = true;
                }
            }
        }
        else
        {
            // Sets leftT even when the lane never destroyed anything, so the horizontal wait is
            // not held up by an empty lane.
            leftT = true;
        }
    }
    /// <summary>
    /// Row below the centre, to the left: same steps, on _leftContainersB, releasing leftovers
    /// through KillTilesLeftBLeftover and setting leftB.
    /// </summary>
    private void UnspawnLeftB()
    {
        if (_leftContainersB.Count > 0)
        {
            TileContainerBase container = _leftContainersB.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                            {
                                RemoveContainerFromProcessList(container);
                                UnspawnLeftB();
                            });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the lower neighbour's left-hand containers, matching the row
                        // this lane was cast along.
                        KillTilesLeftBLeftover();
                        _leftContainersB.Clear();
                        _leftContainersB = null;
                        this.leftB = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    // No delay here, so several blocker-free empty cells in a row are passed in
                    // one frame.
                    UnspawnLeftB();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnLeftB();
            }
            else
            {
                // The centre tile itself is not in this queue; it was destroyed directly in
                // DoubleSpecialMergeRoutine.
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        UnspawnLeftB();
                    });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftBLeftover();
                    _leftContainersB.Clear();
                    _leftContainersB = null;
                    this.leftB = true;                    
                }
            }
        }
        else
        {
            // Emptying the queue by normal progress also lands here, on the call after the last
            // container.
            leftB = true;
        }
    }
    /// <summary>
    /// Removes from the shared containersToBeProcessed collection every container in the upper
    /// neighbour's leftContainers list. It walks the container's own list, not the queue, so
    /// containers already dequeued and released are passed over by the Contains check.
    /// </summary>
    protected void KillTilesLeftTLeftover()
    {
        // Read from the container cached in the constructor, so it needs that container to have an
        // upper neighbour.
        foreach (TileContainerBase t in _currentContainer.neighborUp.leftContainers)
        {
            // Only containers still registered are removed; others in the neighbour's list are
            // left as they are.
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Same release as KillTilesLeftTLeftover, but for the centre container's own leftContainers
    /// list, which is the middle row.
    /// </summary>
    protected void KillTilesLeftMLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.leftContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Same release, for the lower neighbour's leftContainers list, which is the bottom row on the
    /// left.
    /// </summary>
    protected void KillTilesLeftBLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborDown.leftContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Row above the centre, to the right: mirrors UnspawnLeftT on _rightContainersT, releasing
    /// leftovers through KillTilesRightTLeftover and setting rightT.
    /// </summary>
    private void UnspawnRightT()
    {
        if (_rightContainersT.Count > 0)
        {
            TileContainerBase container = _rightContainersT.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    // Every destroyed cell in a lane costs two frames, so the time a lane takes
                    // grows with its destroyable cells and not with its skipped ones.
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnRightT();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the upper neighbour's right-hand containers; the stopping
                        // container itself was removed just above.
                        KillTilesRightTLeftover();
                        _rightContainersT.Clear();
                        _rightContainersT = null;
                        this.rightT = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnRightT();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                // Skipped cells are released straight away, so other systems waiting on the
                // process list see them free before the lane reaches its end.
                RemoveContainerFromProcessList(container);
                UnspawnRightT();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnRightT();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightTLeftover();
                    _rightContainersT.Clear();
                    _rightContainersT = null;
                    this.rightT = true;
                }
            }
        }
        else
        {
            // Completes the top-right lane for the horizontal wait.
            rightT = true;
        }
    }
    /// <summary>
    /// Middle row to the right, cast from the unshifted right point: same steps, on
    /// _rightContainersM, with KillTilesRightMLeftover and rightM.
    /// </summary>
    private void UnspawnRightM()
    {
        if (_rightContainersM.Count > 0)
        {
            TileContainerBase container = _rightContainersM.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnRightM();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the centre container's own rightContainers list.
                        KillTilesRightMLeftover();
                        _rightContainersM.Clear();
                        _rightContainersM = null;
                        this.rightM = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnRightM();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnRightM();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnRightM();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightMLeftover();
                    _rightContainersM.Clear();
                    _rightContainersM = null;
                    this.rightM = true;
                }
            }
        }
        else
        {
            // Completes the middle-right lane.
            rightM = true;
        }
    }
    /// <summary>
    /// Row below the centre, to the right: same steps, on _rightContainersB, with
    /// KillTilesRightBLeftover and rightB.
    /// </summary>
    private void UnspawnRightB()
    {
        if (_rightContainersB.Count > 0)
        {
            TileContainerBase container = _rightContainersB.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                            {
                                RemoveContainerFromProcessList(container);
                                UnspawnRightB();
                            });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the lower neighbour's right-hand containers.
                        KillTilesRightBLeftover();
                        _rightContainersB.Clear();
                        _rightContainersB = null;
                        this.rightB = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnRightB();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnRightB();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnRightB();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightBLeftover();
                    _rightContainersB.Clear();
                    _rightContainersB = null;
                    this.rightB = true;
                }
            }
        }
        else
        {
            // Completes the bottom-right lane. Once all six horizontal flags are true,
            // WaitHorizontalToBeDone lets the vertical phase begin.
            rightB = true;
        }
    }
    /// <summary>
    /// Releases the centre container's rightContainers from the process list; used when the
    /// middle-right lane stops early.
    /// </summary>
    protected void KillTilesRightMLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.rightContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the upper neighbour's rightContainers; used when the top-right lane stops early.
    /// </summary>
    protected void KillTilesRightTLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborUp.rightContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the lower neighbour's rightContainers; used when the bottom-right lane stops early.
    /// </summary>
    protected void KillTilesRightBLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborDown.rightContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Column to the left of the centre, going up: same steps, on _upwardContainersL, with
    /// KillTilesUpLLeftover and upL. Vertical lanes run only after the horizontal phase, so any
    /// cell shared with a horizontal lane has already been handled, or skipped as destroying, by
    /// the time it is reached here.
    /// </summary>
    private void UnspawnUpL()
    {
        if (_upwardContainersL.Count > 0)
        {
            TileContainerBase container = _upwardContainersL.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        // Same two-frame pacing as the horizontal lanes, so the vertical sweep
                        // advances at the same rate.
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnUpL();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the left neighbour's upward containers, matching the column
                        // this lane was cast along.
                        KillTilesUpLLeftover();
                        _upwardContainersL.Clear();
                        _upwardContainersL = null;
                        this.upL = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnUpL();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnUpL();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        UnspawnUpL();
                    });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesUpLLeftover();
                    _upwardContainersL.Clear();
                    _upwardContainersL = null;
                    this.upL = true;
                }
            }
        }
        else
        {
            // Completes the upper-left lane for the vertical wait.
            upL = true;
        }
    }
    /// <summary>
    /// Centre column going up, cast from the unshifted up point: same steps, on _upwardContainersM,
    /// with KillTilesUpMLeftover and upM.
    /// </summary>
    private void UnspawnUpM()
    {
        if (_upwardContainersM.Count > 0)
        {
            TileContainerBase container = _upwardContainersM.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnUpM();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the centre container's own upwardContainers list.
                        KillTilesUpMLeftover();
                        _upwardContainersM.Clear();
                        _upwardContainersM = null;
                        this.upM = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnUpM();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnUpM();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnUpM();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesUpMLeftover();
                    _upwardContainersM.Clear();
                    _upwardContainersM = null;
                    this.upM = true;
                }
            }
        }
        else
        {
            // Completes the upper-middle lane.
            upM = true;
        }
    }
    /// <summary>
    /// Column to the right of the centre, going up: same steps, on _upwardContainersR, with
    /// KillTilesUpRLeftover and upR.
    /// </summary>
    private void UnspawnUpR()
    {
        if (_upwardContainersR.Count > 0)
        {
            TileContainerBase container = _upwardContainersR.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnUpR();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the right neighbour's upward containers.
                        KillTilesUpRLeftover();
                        _upwardContainersR.Clear();
                        _upwardContainersR = null;
                        this.upR = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnUpR();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnUpR();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnUpR();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesUpRLeftover();
                    _upwardContainersR.Clear();
                    _upwardContainersR = null;
                    this.upR = true;
                }
            }
        }
        else
        {
            // Completes the upper-right lane.
            upR = true;
        }
    }
    /// <summary>
    /// Releases the left neighbour's upwardContainers from the process list; the cached container
    /// must have a left neighbour.
    /// </summary>
    protected void KillTilesUpLLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborLeft.upwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the centre container's upwardContainers from the process list.
    /// </summary>
    protected void KillTilesUpMLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.upwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the right neighbour's upwardContainers from the process list; the cached container
    /// must have a right neighbour.
    /// </summary>
    protected void KillTilesUpRLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborRight.upwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Column to the left of the centre, going down: same steps, on _downwardContainersL, with
    /// KillTilesDownLLeftover and downL.
    /// </summary>
    private void UnspawnDownL()
    {
        if (_downwardContainersL.Count > 0)
        {
            TileContainerBase container = _downwardContainersL.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnDownL();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the left neighbour's downward containers.
                        KillTilesDownLLeftover();
                        _downwardContainersL.Clear();
                        _downwardContainersL = null;
                        this.downL = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnDownL();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnDownL();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnDownL();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesDownLLeftover();
                    _downwardContainersL.Clear();
                    _downwardContainersL = null;
                    this.downL = true;
                }
            }
        }
        else
        {
            // Completes the lower-left lane.
            downL = true;
        }
    }
    /// <summary>
    /// Centre column going down, cast from the unshifted down point: same steps, on
    /// _downwardContainersM, with KillTilesDownMLeftover and downM.
    /// </summary>
    private void UnspawnDownM()
    {
        if (_downwardContainersM.Count > 0)
        {
            TileContainerBase container = _downwardContainersM.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnDownM();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the centre container's own downwardContainers list.
                        KillTilesDownMLeftover();
                        _downwardContainersM.Clear();
                        _downwardContainersM = null;
                        this.downM = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnDownM();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnDownM();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        UnspawnDownM();
                    });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesDownMLeftover();
                    _downwardContainersM.Clear();
                    _downwardContainersM = null;
                    this.downM = true;
                }
            }
        }
        else
        {
            // Completes the lower-middle lane.
            downM = true;
        }
    }
    /// <summary>
    /// Column to the right of the centre, going down: same steps, on _downwardContainersR, with
    /// KillTilesDownRLeftover and downR. It is the last lane started in the vertical phase.
    /// </summary>
    private void UnspawnDownR()
    {
        if (_downwardContainersR.Count > 0)
        {
            TileContainerBase container = _downwardContainersR.Dequeue();
            Tile tile = container.GetCurrentTile();
            if (tile == null)
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnDownR();
                        });
                    }
                    else
                    {
                        RemoveContainerFromProcessList(container);
                        // Releases the right neighbour's downward containers.
                        KillTilesDownRLeftover();
                        _downwardContainersR.Clear();
                        _downwardContainersR = null;
                        this.downR = true;
                    }
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    UnspawnDownR();
                }
            }
            else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                UnspawnDownR();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            UnspawnDownR();
                        });
                }
                else
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesDownRLeftover();
                    _downwardContainersR.Clear();
                    _downwardContainersR = null;
                    this.downR = true;
                }
            }
        }
        else
        {
            // Completes the lower-right lane. Once all six vertical flags are true,
            // WaitVerticalToBeDone can succeed.
            downR = true;
        }
    }
    /// <summary>
    /// Releases the left neighbour's downwardContainers from the process list.
    /// </summary>
    protected void KillTilesDownLLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborLeft.downwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the centre container's downwardContainers from the process list.
    /// </summary>
    protected void KillTilesDownMLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.downwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }
    /// <summary>
    /// Releases the right neighbour's downwardContainers from the process list.
    /// </summary>
    protected void KillTilesDownRLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.neighborRight.downwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }
        }
    }

    /// <summary>
    /// Polled by WaitUntil; elapse is not used. Returns true only when all six horizontal lane
    /// flags are set, and records that in horizontalDone for WaitDestroyToBeDone.
    /// </summary>
    private bool WaitHorizontalToBeDone(float elapse)
    {
        if (leftT && leftM && leftB && rightT && rightM && rightB)
        {
            horizontalDone = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Vertical counterpart of WaitHorizontalToBeDone; it sets verticalDone, the second condition
    /// WaitDestroyToBeDone needs.
    /// </summary>
    private bool WaitVerticalToBeDone(float elapse)
    {
        if (upL && upM && upR && downL && downM && downR)
        {
            verticalDone = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays the horizontal effect and starts all six horizontal lanes in the same frame: top,
    /// middle and bottom on the left, then on the right. Each lane runs until its first destroy and
    /// then continues on its own two-frame schedule, so the lanes advance side by side. Lanes with
    /// nothing to destroy finish inside these calls.
    /// </summary>
    private void UnspawnHorizontal()
    {
        effect.PlayHorizontalEffect(_tile.GetPosition());
        // Reset before the lanes start, so a phase that has not finished cannot be read as done.
        horizontalDone = false;
        UnspawnLeftT();
        UnspawnLeftM();
        UnspawnLeftB();
        UnspawnRightT();
        UnspawnRightM();
        UnspawnRightB();
        // The vertical phase starts only once every horizontal flag is set.
        ScheduledTaskManager.main.WaitUntil(_waitHorizontalDele).Then(() =>
        {
            UnspawnVertical();
        });
    }
    private void UnspawnVertical()
    {
        // Same pattern for the six vertical lanes, which start only after the horizontal phase.
        effect.PlayVerticalEffect(_tile.GetPosition());
        verticalDone = false;
        UnspawnUpL();
        UnspawnUpM();
        UnspawnUpR();
        UnspawnDownL();
        UnspawnDownM();
        UnspawnDownR();
        // The continuation is empty; the end of the vertical phase is observed through
        // verticalDone, which WaitVerticalToBeDone sets when it succeeds.
        ScheduledTaskManager.main.WaitUntil(_waitVerticalDele).Then(() =>
        {
        });
    }
    /// <summary>
    /// Final gate, polled from DoubleSpecialMergeRoutine. It becomes true only after both phase
    /// predicates have succeeded, which always happens horizontal first and vertical second.
    /// </summary>
    private bool WaitDestroyToBeDone(float elapse)
    {
        if (horizontalDone && verticalDone) return true;
        return false;
    }
}
