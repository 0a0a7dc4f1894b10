/*
 * Blasts tiles outward from the combo tile in eight straight lines, four axial and four diagonal,
 * and awards the special-and-T combo score. DoubleSpecialMerge resets the per-direction flags,
 * scores the combo and runs the routine. The routine destructs the combo tile, then casts one ray
 * per direction and queues each Normal container it hits. It then starts eight independent sweeps,
 * one per queue. Each sweep handles one container at a time, waits two frames after every
 * successful destroy and ends either when its queue is empty or at the first container that cannot
 * be processed. All eight must set their flag before a final 0.05s wait clears the busy flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombinationCrossMatch : DoubleSpecialMatchBase
{
    /// <summary>
    /// One queue per ray direction, holding Normal containers in the order the cast returned them;
    /// its Unspawn method drains it, and it is set to null when that direction stops early.
    /// </summary>
    private Queue<TileContainerBase> _leftContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _rightContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _upwardContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _downwardContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _upLeftContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _upRightContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _downLeftContainers = new Queue<TileContainerBase> ();
    private Queue<TileContainerBase> _downRightContainers = new Queue<TileContainerBase> ();
    /// <summary>
    /// Taken from the tile at construction, so every cast uses the raycaster of the tile the combo
    /// was built for.
    /// </summary>
    private RayCaster _raycaster;
    /// <summary>
    /// The shared data object that every ProcessDestroyByContainer call in all eight directions
    /// receives.
    /// </summary>
    private TileStateData _unspawnData;
    /// <summary>
    /// Per-direction done flags; each Unspawn method sets its own flag true once per run, and
    /// WaitDestroyToBeDone needs all eight.
    /// </summary>
    private bool left;
    private bool right;
    private bool up;
    private bool down;
    private bool leftUp;
    private bool rightUp;
    private bool leftDown;
    private bool rightDown;
    /// <summary>
    /// Completion predicate polled by WaitUntil; it is rebuilt on every merge.
    /// </summary>
    private UntilTaskPredicate _waitDestroyDele;

    public CombinationCrossMatch (Tile tile)
    {
        _tile = tile;
        Init ();
        // Container and raycaster are captured here, not at merge time, so effects and casts start
        // from where the tile sat when the combo was made.
        _currentContainer = _tile.GetCurrentContainer ();
        _raycaster = _tile.GetRayCaster ();

        // The effect player used for the combo and destroy effects at the tile's position.
        effect = EffectLibrary.GetInstance ();
    }

    public override void DoubleSpecialMerge (TileStateData data)
    {
        // Stored before the sweep because the Unspawn methods read it later, from scheduled
        // callbacks.
        _unspawnData = data;
        // Called before the casts, which read the _*RayCastPoint origins.
        InitRayPosition ();
        _waitDestroyDele = new UntilTaskPredicate (WaitDestroyToBeDone);
        // All eight flags are cleared before any Unspawn runs; a flag left true from an earlier
        // run would otherwise let the final wait end early.
        left = false;
        right = false;
        up = false;
        down = false;
        leftUp = false;
        rightUp = false;
        leftDown = false;
        rightDown = false;
        // Counts the combo and adds its combo-scaled score once, before any tile is blasted.
        TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchSpecialAndT);
        int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroySpecialAndT);
        TileGameManager.Instance.IncreaseScoreCount (score);
        DoubleSpecialMergeRoutine (data);
    }

    private void DoubleSpecialMergeRoutine (TileStateData data)
    {
        TileGameManager.Instance.isDoubleSpecial = true;
        this._tile.destroying = true;
        // Overwrites the score on the shared data object, so every tile destroyed through
        // _unspawnData scores as a normal match.
        data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
        // The combo's own tile is destructed before any cast, and both effects play at its
        // container's position.
        _tile.Destruct (data);
        effect.PlaySpecialDoubleT (_currentContainer.GetPosition ());
        effect.PlayTileDestroy (_currentContainer.GetPosition ());
        // Each direction follows one pattern: make the queue anew (a direction that stopped early
        // left it null), cast 30 units from that direction's origin against _cLayerMask, and keep
        // only Normal containers.
        _leftContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] leftHits = _raycaster.CastRayLeftAll (_leftRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in leftHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                // Containers are registered and their columns flagged as changed at cast time,
                // before any of them is destroyed.
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _leftContainers.Enqueue (container);
            }
        }
        _rightContainers = new Queue<TileContainerBase> ();
        // The rightward cast starts from _rightRayCastPoint and keeps the same filter.
        RaycastHit2D[] rightHits = _raycaster.CastRayRightAll (_rightRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in rightHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _rightContainers.Enqueue (container);
            }
        }
        _upwardContainers = new Queue<TileContainerBase> ();
        // The upward and downward casts complete the four axial lines through the tile.
        RaycastHit2D[] upHits = _raycaster.CastRayUpAll (_upRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in upHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _upwardContainers.Enqueue (container);
            }
        }
        _downwardContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] downHits = _raycaster.CastRayDownAll (_downRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in downHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _downwardContainers.Enqueue (container);
            }
        }

        // The four diagonal casts follow, each from its own origin with the same 30 unit length
        // and the Normal-only filter.
        _upLeftContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] upLeftHits = _raycaster.CastRayLeftUpAll (_leftUpRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in upLeftHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _upLeftContainers.Enqueue (container);
            }
        }
        _upRightContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] upRightHits = _raycaster.CastRayRightUpAll (_rightUpRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in upRightHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _upRightContainers.Enqueue (container);
            }
        }
        _downLeftContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] downLeftHits = _raycaster.CastRayLeftDownAll (_leftDownRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in downLeftHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _downLeftContainers.Enqueue (container);
            }
        }
        _downRightContainers = new Queue<TileContainerBase> ();
        RaycastHit2D[] downRightHits = _raycaster.CastRayRightDownAll (_rightDownRayCastPoint, 30f, _cLayerMask);
        foreach (RaycastHit2D hit in downRightHits) {
            TileContainerBase container = hit.collider.GetComponent <TileContainerBase> ();
            if (container.containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList (container);
                container.groundContainer.column.changed = true;
                _downRightContainers.Enqueue (container);
            }
        }

        // All eight sweeps start in this frame and then advance independently, each waiting only
        // on its own two-frame steps; the order of these calls decides only which direction acts
        // first in this frame.
        UnspawnUp ();
        UnspawnDown ();
        UnspawnLeft ();
        UnspawnRight ();
        UnspawnRightUp ();
        UnspawnLeftUp ();
        UnspawnRightDown ();
        UnspawnLeftDown ();
        // Once all eight flags are true, one more 0.05s wait passes before the busy flags are
        // cleared.
        ScheduledTaskManager.main.WaitUntil (_waitDestroyDele).Then (delegate () {
            ScheduledTaskManager.main.WaitFor (0.05f).Then (delegate () {
                TileGameManager.Instance.isDoubleSpecial = false;
                this._tile.destroying = false;
            });
        });
    }

    /// <summary>
    /// Takes one container from the left queue per step. An empty container with no blockers, an
    /// item, or a tile already destroying or sliding is skipped at once. Anything else goes to
    /// ProcessDestroyByContainer: true waits two frames and continues, false stops the direction.
    /// For example, take the queue [empty cell, normal tile, item]. The empty cell is removed and
    /// the method recurses in the same frame. The normal tile is processed and two frames pass. The
    /// item is skipped, the queue is empty and left becomes true, about two frames in all.
    /// </summary>
    private void UnspawnLeft ()
    {
        // An empty queue marks the direction finished; this covers both a ray that hit nothing and
        // the end of a sweep.
        if (_leftContainers.Count > 0) {
            TileContainerBase container = _leftContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            // Without a tile, only a container that holds blockers is worth a destroy attempt.
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    // On a true result, the container stays in the process list until the two
                    // frames pass, and only then is it removed and the next one taken.
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnLeft ();
                        });
                    } else {
                        // A false result ends this direction at this container:
                        // KillTilesLeftLeftover is called, and the queue is emptied and dropped.
                        RemoveContainerFromProcessList (container);
                        KillTilesLeftLeftover ();
                        _leftContainers.Clear ();
                        _leftContainers = null;
                        left = true;
                    }
                } else {
                    // An empty container without blockers is removed and skipped within the same
                    // frame.
                    RemoveContainerFromProcessList (container);
                    UnspawnLeft ();
                }
            } else {
                // Items and tiles already destroying or sliding are passed over without a destroy
                // attempt or a wait.
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnLeft ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnLeft ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesLeftLeftover ();
                    _leftContainers.Clear ();
                    _leftContainers = null;
                    left = true;
                }
            }
           
        } else {
            left = true;
        }
    }


    /// <summary>
    /// Applies the same step rules as UnspawnLeft to _rightContainers; a stop calls
    /// KillTilesRightLeftover and sets right.
    /// </summary>
    private void UnspawnRight ()
    {
        if (_rightContainers.Count > 0) {
            TileContainerBase container = _rightContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnRight ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesRightLeftover ();
                        _rightContainers.Clear ();
                        _rightContainers = null;
                        right = true;
                    }
                } else {
                    // Skipped containers recurse on the call stack rather than through the
                    // scheduler, so a run of empty cells is consumed in one frame; its depth is
                    // bounded by the hits from one 30 unit ray.
                    RemoveContainerFromProcessList (container);
                    UnspawnRight ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnRight ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnRight ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesRightLeftover ();
                    _rightContainers.Clear ();
                    _rightContainers = null;
                    right = true;
                }
            }
           
        } else {
            right = true;
        }
    }


    /// <summary>
    /// Applies the step rules to _upwardContainers; a stop calls KillTilesUpLeftover and sets up.
    /// </summary>
    private void UnspawnUp ()
    {
        if (_upwardContainers.Count > 0) {
            TileContainerBase container = _upwardContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnUp ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesUpLeftover ();
                        _upwardContainers.Clear ();
                        // Only a true result schedules a callback, so nothing pending reads the
                        // nulled queue again in this run.
                        _upwardContainers = null;
                        up = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnUp ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnUp ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnUp ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesUpLeftover ();
                    _upwardContainers.Clear ();
                    _upwardContainers = null;
                    up = true;
                }
            }
           
        } else {
            up = true;
        }
    }

    /// <summary>
    /// Applies the step rules to _downwardContainers; a stop calls KillTilesDownLeftover and sets
    /// down.
    /// </summary>
    private void UnspawnDown ()
    {
        if (_downwardContainers.Count > 0) {
            TileContainerBase container = _downwardContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    // Each successful step costs two frames: with three destroyable containers
                    // below, this direction takes about six frames, and the combo cannot finish
                    // before its slowest direction.
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnDown ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesDownLeftover ();
                        _downwardContainers.Clear ();
                        _downwardContainers = null;
                        down = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnDown ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnDown ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnDown ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesDownLeftover ();
                    _downwardContainers.Clear ();
                    _downwardContainers = null;
                    down = true;
                }
            }
           
        } else {
            down = true;
        }
    }

    /// <summary>
    /// Applies the step rules to the up-left diagonal queue; a stop calls KillTilesLeftUpLeftover
    /// and sets leftUp.
    /// </summary>
    private void UnspawnLeftUp ()
    {
        if (_upLeftContainers.Count > 0) {
            TileContainerBase container = _upLeftContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnLeftUp ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesLeftUpLeftover ();
                        _upLeftContainers.Clear ();
                        _upLeftContainers = null;
                        leftUp = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnLeftUp ();
                }
            } else {
                // The skip test dereferences tile.currentTile, so it runs only on the branch where
                // the container returned a tile.
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnLeftUp ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnLeftUp ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesLeftUpLeftover ();
                    _upLeftContainers.Clear ();
                    _upLeftContainers = null;
                    leftUp = true;
                }
            }
           
        } else {
            leftUp = true;
        }
    }


    /// <summary>
    /// Applies the step rules to the up-right diagonal queue; a stop calls KillTilesRighUpLeftover
    /// and sets rightUp.
    /// </summary>
    private void UnspawnRightUp ()
    {
        if (_upRightContainers.Count > 0) {
            TileContainerBase container = _upRightContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnRightUp ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        // The leftover routine runs after the failing container has left the
                        // process list but before the queue is dropped.
                        KillTilesRighUpLeftover ();
                        _upRightContainers.Clear ();
                        _upRightContainers = null;
                        rightUp = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnRightUp ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnRightUp ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnRightUp ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesRighUpLeftover ();
                    _upRightContainers.Clear ();
                    _upRightContainers = null;
                    rightUp = true;
                }
            }
           
        } else {
            rightUp = true;
        }
    }


    /// <summary>
    /// Applies the step rules to the down-left diagonal queue; a stop calls
    /// KillTilesLeftDownLeftover and sets leftDown.
    /// </summary>
    private void UnspawnLeftDown ()
    {
        if (_downLeftContainers.Count > 0) {
            TileContainerBase container = _downLeftContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnLeftDown ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesLeftDownLeftover ();
                        _downLeftContainers.Clear ();
                        _downLeftContainers = null;
                        leftDown = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnLeftDown ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnLeftDown ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnLeftDown ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesLeftDownLeftover ();
                    _downLeftContainers.Clear ();
                    _downLeftContainers = null;
                    leftDown = true;
                }
            }
           
        } else {
            leftDown = true;
        }
    }

    /// <summary>
    /// Applies the step rules to the down-right diagonal queue; a stop calls
    /// KillTilesRightDownLeftover and sets rightDown.
    /// </summary>
    private void UnspawnRightDown ()
    {
        if (_downRightContainers.Count > 0) {
            TileContainerBase container = _downRightContainers.Dequeue ();
            Tile tile = container.GetCurrentTile ();
            if (tile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers ();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer (container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                            RemoveContainerFromProcessList (container);
                            UnspawnRightDown ();
                        });
                    } else {
                        RemoveContainerFromProcessList (container);
                        KillTilesRightDownLeftover ();
                        _downRightContainers.Clear ();
                        _downRightContainers = null;
                        // Setting the flag is the only signal this direction has finished;
                        // whichever of the eight sets the last flag releases the WaitUntil.
                        rightDown = true;
                    }
                } else {
                    RemoveContainerFromProcessList (container);
                    UnspawnRightDown ();
                }
            } else {
                if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState () || tile.currentTile.TestSlideState ()) {
                    RemoveContainerFromProcessList (container);
                    UnspawnRightDown ();
                    return;
                }
                if (ProcessDestroyByContainer (container, _unspawnData)) {
                    ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
                        RemoveContainerFromProcessList (container);
                        UnspawnRightDown ();
                    });
                } else {
                    RemoveContainerFromProcessList (container);
                    KillTilesRightDownLeftover ();
                    _downRightContainers.Clear ();
                    _downRightContainers = null;
                    rightDown = true;
                }
            }
           
        } else {
            rightDown = true;
        }
    }

    /// <summary>
    /// Polled by WaitUntil with the elapsed time, which it ignores; it returns true only when all
    /// eight direction flags are set.
    /// </summary>
    private bool WaitDestroyToBeDone (float elapse)
    {
        if (left && right && up && down && leftUp && rightUp && leftDown && rightDown) {
            return true;
        }
        return false;
    }
}
