/*
 * Clears every Normal cell in the row and column of a merged pair of striped tiles. The merge
 * entry point collects the Normal containers in each of the four directions into a queue, marks
 * each one as in process and its column as changed, and then starts four independent chains. Each
 * chain clears one container, waits two frames, then moves to the next. A chain ends when its
 * queue runs out or a destroy attempt fails; on failure, the containers still queued are released
 * from the process list. After a three-frame wait, a poll on the four done flags gates the final
 * step, which resets the manager flags and adds the combo score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StripeMatch : DoubleSpecialMatchBase {
    /// <summary>
    /// One queue per direction, filled in the order the container's direction lists give them and
    /// drained from the front by that direction's chain.
    /// </summary>
    private Queue<TileContainerBase> _upwardsContainerQueue = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _downwardContainerQueue = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _leftContainerQueue = new Queue<TileContainerBase>();
    private Queue<TileContainerBase> _rightContainerQueue = new Queue<TileContainerBase>();

    private Task _doubleSpecialMergeRoutine;
    private RayCaster _raycaster;
    /// <summary>
    /// The data passed to the merge, reused by every destroy call in all four chains, so every
    /// cleared cell gets the same score set on it.
    /// </summary>
    private TileStateData _unspawnData;
    /// <summary>
    /// Each flag is set true exactly once, when its direction's chain ends; WaitUnspawnDone needs
    /// all four before the final scoring can run.
    /// </summary>
    private bool _upwardsUnspawnDone;
    private bool _downwardsUnspawnDone;
    private bool _leftUnspawnDone;
    private bool _rightUnspawnDone;

    /// <summary>
    /// The predicate delegate is created once in the constructor, so the WaitUntil call reuses it
    /// instead of converting the method group on every merge.
    /// </summary>
    private UntilTaskPredicate _waitUnspawnDoneDele;

    /// <summary>
    /// The source container is read from the tile here, at construction, so the four directions are
    /// measured from the cell the tile occupied at that moment.
    /// </summary>
    public StripeMatch(Tile tile) {
        _tile = tile;
        _waitUnspawnDoneDele = WaitUnspawnDone;
        Init();
        _currentContainer = _tile.GetCurrentContainer();
        _raycaster = _tile.GetRayCaster();
        effect = EffectLibrary.GetInstance();
    }

    /// <summary>
    /// Starts the whole clearing sequence and returns at once; the actual clearing continues across
    /// later frames through scheduled callbacks.
    /// </summary>
    public override void DoubleSpecialMerge(TileStateData data) {
        _unspawnData = data;
        // Both flags stay raised for the whole sequence and are lowered only in the final
        // callback, once every direction has finished.
        TileGameManager.Instance.isDoubleSpecial = true;
        _tile.destroying = true;
        // Overwrites the score on the shared data with the normal-match point value; every cell
        // the chains destroy carries this score.
        data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
        InitRayPosition();

        // The flags are reset before the chains start because a chain with an empty queue sets its
        // flag synchronously inside its first call.
        _upwardsUnspawnDone = false;
        _downwardsUnspawnDone = false;
        _leftUnspawnDone = false;
        _rightUnspawnDone = false;

        // The source tile is destroyed first, and both stripe particle effects play at its
        // container's position.
        tile.Destruct(data);
        effect.PlaySpecialParticleH(_currentContainer.GetPosition());
        effect.PlaySpecialParticleV(_currentContainer.GetPosition());

        // Only Normal containers are queued; any other container type is skipped entirely and does
        // not stop the direction.
        for (int i = 0; i < _currentContainer.upwardContainers.Length; i++) {
            if (_currentContainer.upwardContainers[i].containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList(_currentContainer.upwardContainers[i]);
                // Each queued container is also added to the process list and its column flagged
                // as changed, before any cell is cleared.
                _currentContainer.upwardContainers[i].groundContainer.column.changed = true;
                _upwardsContainerQueue.Enqueue(_currentContainer.upwardContainers[i]);
            }
        }

        for (int i = 0; i < _currentContainer.downwardContainers.Length; i++) {
            if (_currentContainer.downwardContainers[i].containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList(_currentContainer.downwardContainers[i]);
                _currentContainer.downwardContainers[i].groundContainer.column.changed = true;
                _downwardContainerQueue.Enqueue(_currentContainer.downwardContainers[i]);
            }
        }

        for (int i = 0; i < _currentContainer.leftContainers.Count; i++) {
            if (_currentContainer.leftContainers[i].containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList(_currentContainer.leftContainers[i]);
                _currentContainer.leftContainers[i].groundContainer.column.changed = true;
                _leftContainerQueue.Enqueue(_currentContainer.leftContainers[i]);
            }
        }

        for (int i = 0; i < _currentContainer.rightContainers.Count; i++) {
            if (_currentContainer.rightContainers[i].containerType == TileContainerTypeEnum.Normal) {
                AddContainterToProcessList(_currentContainer.rightContainers[i]);
                _currentContainer.rightContainers[i].groundContainer.column.changed = true;
                _rightContainerQueue.Enqueue(_currentContainer.rightContainers[i]);
            }
        }

        // Each chain runs synchronously until it reaches a destroy that needs a two-frame wait, so
        // the four directions advance side by side. For example, three destroyable cells upwards
        // are cleared at frames 0, 2 and 4, and the up flag is set at frame 6.
        UpwardsContainerUnspawn();
        DownwardsContainerUnspawn();
        LeftContainerUnspawn();
        RightContainerUnspawn();

        // Polling starts only after three frames; then WaitUntil checks the four flags until all
        // are set. Even when all queues start empty, the final step still runs no earlier than
        // three frames later.
        ScheduledTaskManager.main
            .WaitForFrame(3)
            .Then(() => {
                ScheduledTaskManager.main
                    .WaitUntil(_waitUnspawnDoneDele)
                    .Then(() => {
                        _tile.destroying = false;
                        TileGameManager.Instance.isDoubleSpecial = false;
                        // Counts one two-special match and adds a combo score based on the
                        // configured destroyTwoSpecial points.
                        TileGameManager.Instance.IncreaseItemCount(ItemTypeEnum.MatchTwoSpecial);
                        int comboScore = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.destroyTwoSpecial);
                        TileGameManager.Instance.IncreaseScoreCount(comboScore);
                    });
            });
    }

    /// <summary>
    /// Handles one step of the upward chain. An empty cell with no blockers, an Item tile, or a
    /// tile already destroying or sliding is skipped at once, in the same frame. An empty cell with
    /// blockers, or any other tile, gets a destroy attempt. If the attempt succeeds, the chain
    /// waits two frames before the next step; if it fails, the whole direction stops there.
    /// </summary>
    private void UpwardsContainerUnspawn() {
        if (_upwardsContainerQueue.Count > 0) {
            TileContainerBase container = _upwardsContainerQueue.Dequeue();
            Tile destroyTile = container.GetCurrentTile();

            if (destroyTile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers();
                // Blockers on an empty cell are handled the same way as a tile: a failed destroy
                // stops the direction.
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main
                            .WaitForFrame(2)
                            .Then(() => {
                                // The cleared container stays in the process list through the
                                // two-frame wait and is removed just before the chain moves to the
                                // next cell.
                                RemoveContainerFromProcessList(container);
                                UpwardsContainerUnspawn();
                            });
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        // A failed destroy releases the containers still waiting in this direction
                        // and ends the chain, so cells beyond the failing one are left untouched.
                        KillUpLeftover();
                        _upwardsUnspawnDone = true;
                    }
                }
                else {
                    RemoveContainerFromProcessList(container);
                    UpwardsContainerUnspawn();
                }
            }
            else {
                // Items, and tiles already being destroyed or sliding, are passed over without a
                // delay, and the chain continues past them.
                if(destroyTile.tileType == TileTypeEnum.Item || destroyTile.currentTile.TestDestroyState() || destroyTile.currentTile.TestSlideState()) {
                    RemoveContainerFromProcessList(container);
                    UpwardsContainerUnspawn();
                }
                else {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main
                            .WaitForFrame(2)
                            .Then(() => {
                                RemoveContainerFromProcessList(container);
                                UpwardsContainerUnspawn();
                            });
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillUpLeftover();
                        _upwardsUnspawnDone = true;
                    }
                }              
            }
        }
        else {
            // An empty queue ends the chain, whether it was empty from the start or has been fully
            // drained.
            _upwardsUnspawnDone = true;
        }
    }

    /// <summary>
    /// Same step logic as the upward chain, applied to the downward queue and the downwards flag.
    /// </summary>
    private void DownwardsContainerUnspawn() {
        if (_downwardContainerQueue.Count > 0) {
            TileContainerBase container = _downwardContainerQueue.Dequeue();
            Tile destroyTile = container.GetCurrentTile();
            if (destroyTile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() => {
                            RemoveContainerFromProcessList(container);
                            DownwardsContainerUnspawn();
                        }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillDownLeftover();
                        _downwardsUnspawnDone = true;
                    }
                }
                else {
                    RemoveContainerFromProcessList(container);
                    DownwardsContainerUnspawn();
                }
            }
            else {
                if(destroyTile.tileType == TileTypeEnum.Item || destroyTile.currentTile.TestDestroyState() || destroyTile.currentTile.TestSlideState()) {
                    RemoveContainerFromProcessList(container);
                    DownwardsContainerUnspawn();
                }
                else {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() => {
                            RemoveContainerFromProcessList(container);
                            DownwardsContainerUnspawn();
                        }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillDownLeftover();
                        _downwardsUnspawnDone = true;
                    }
                }               
            }
        }
        else {
            _downwardsUnspawnDone = true;
        }
    }

    /// <summary>
    /// Same step logic as the upward chain, applied to the left queue and the left flag.
    /// </summary>
    private void LeftContainerUnspawn() {
        if (_leftContainerQueue.Count > 0) {
            TileContainerBase container = _leftContainerQueue.Dequeue();
            Tile destroyTile = container.GetCurrentTile();
            if (destroyTile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(
                            () => {
                                RemoveContainerFromProcessList(container);
                                LeftContainerUnspawn();
                            }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillLeftLeftover();
                        _leftUnspawnDone = true;
                    }
                }
                else {
                    RemoveContainerFromProcessList(container);
                    LeftContainerUnspawn();
                }
            }
            else {
                if(destroyTile.tileType == TileTypeEnum.Item || destroyTile.currentTile.TestDestroyState() || destroyTile.currentTile.TestSlideState()) {
                    RemoveContainerFromProcessList(container);
                    LeftContainerUnspawn();
                }
                else {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(
                            () => {
                                RemoveContainerFromProcessList(container);
                                LeftContainerUnspawn();
                            }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillLeftLeftover();
                        _leftUnspawnDone = true;
                    }
                }
              
            }
        }
        else {
            _leftUnspawnDone = true;
        }
    }

    /// <summary>
    /// Same step logic as the upward chain, applied to the right queue and the right flag.
    /// </summary>
    private void RightContainerUnspawn() {
        if (_rightContainerQueue.Count > 0) {
            TileContainerBase container = _rightContainerQueue.Dequeue();
            Tile destroyTile = container.GetCurrentTile();
            if (destroyTile == null) {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0) {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(
                            () => {
                                RemoveContainerFromProcessList(container);
                                RightContainerUnspawn();
                            }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillRightLeftover();
                        _rightUnspawnDone = true;
                    }
                }
                else {
                    RemoveContainerFromProcessList(container);
                    RightContainerUnspawn();
                }
            }
            else {
                if(destroyTile.tileType == TileTypeEnum.Item || destroyTile.currentTile.TestDestroyState() || destroyTile.currentTile.TestSlideState()) {
                    RemoveContainerFromProcessList(container);
                    RightContainerUnspawn();
                }
                else {
                    if (ProcessDestroyByContainer(container, _unspawnData)) {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(
                            () => {
                                RemoveContainerFromProcessList(container);
                                RightContainerUnspawn();
                            }
                        );
                    }
                    else {
                        RemoveContainerFromProcessList(container);
                        KillRightLeftover();
                        _rightUnspawnDone = true;
                    }
                }                
            }
        }
        else {
            _rightUnspawnDone = true;
        }
    }

    /// <summary>
    /// Called only after a failed destroy: removes every container still queued upwards from the
    /// process list, so none stays marked after the chain stops, then empties the queue.
    /// </summary>
    private void KillUpLeftover() {
        if (_upwardsContainerQueue.Count > 0) {
            foreach (TileContainerBase container in _upwardsContainerQueue) {
                RemoveContainerFromProcessList(container);
            }
        }
        _upwardsContainerQueue.Clear();
        _upwardsContainerQueue = null;
    }

    /// <summary>
    /// Releases the remaining downward containers from the process list after a failed destroy,
    /// then empties the queue.
    /// </summary>
    private void KillDownLeftover() {
        if (_downwardContainerQueue.Count > 0) {
            foreach (TileContainerBase container in _downwardContainerQueue) {
                RemoveContainerFromProcessList(container);
            }
        }
        _downwardContainerQueue.Clear();
        _downwardContainerQueue = null;
    }

    /// <summary>
    /// Releases the remaining left containers from the process list after a failed destroy, then
    /// empties the queue.
    /// </summary>
    private void KillLeftLeftover() {
        if (_leftContainerQueue.Count > 0) {
            foreach (TileContainerBase container in _leftContainerQueue) {
                RemoveContainerFromProcessList(container);
            }
        }
        _leftContainerQueue.Clear();
        _leftContainerQueue = null;
    }

    /// <summary>
    /// Releases the remaining right containers from the process list after a failed destroy, then
    /// empties the queue.
    /// </summary>
    private void KillRightLeftover() {
        if (_rightContainerQueue.Count > 0) {
            foreach (TileContainerBase container in _rightContainerQueue) {
                RemoveContainerFromProcessList(container);
            }
        }
        _rightContainerQueue.Clear();
        _rightContainerQueue = null;
    }

    /// <summary>
    /// The polling predicate for WaitUntil; it ignores the elapsed time and returns true only when
    /// all four direction flags are set.
    /// </summary>
    private bool WaitUnspawnDone(float elapse) {
        if (_upwardsUnspawnDone && _downwardsUnspawnDone && _leftUnspawnDone && _rightUnspawnDone) {
            return true;
        } else return false;
    }
}
