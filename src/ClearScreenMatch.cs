/*
 * Clears the board one row per timed step and awards the combo score for the two-five combination.
 * DoubleSpecialMerge copies every container row into a queue, scores the combo and raises the
 * game-wide busy flag. DestroyRows then takes one row every 0.05s, destructs the eligible tiles
 * and reschedules itself until the queue is empty. When the queue is empty it sets a done flag,
 * and a WaitUntil that polls this flag clears the busy flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClearScreenMatch : DoubleSpecialMatchBase
{
    private List<Tile> _tilesToBeDestruct;
    /// <summary>
    /// Rows still to clear, front first, in containerRowList order; DestroyRows drains one row per
    /// tick.
    /// </summary>
    private Queue<ContainerRow> _rows;
    private TileStateData _unspawnData;
    private bool _destroyingRowDone;
    private UntilTaskPredicate _waitDestroyDele;

    public ClearScreenMatch (Tile tile)
    {
        _tile = tile;
        _tilesToBeDestruct = new List<Tile> ();
        _rows = new Queue<ContainerRow> ();
        Init ();
    }

    public override void DoubleSpecialMerge (TileStateData data)
    {
        _destroyingRowDone = false;
        _waitDestroyDele = new UntilTaskPredicate (WaitDestroyToBeDone);
        foreach (ContainerRow row in TileGameManager.Instance.containerRowList) {
            _rows.Enqueue (row);
        }
        _unspawnData = data;
        TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchTwoFive);
        int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroyTwoFive);
        TileGameManager.Instance.IncreaseScoreCount (score);
        DoubleSpecialMergeRoutine (data);
    }

    private void DoubleSpecialMergeRoutine (TileStateData data)
    {
        TileGameManager.Instance.isDoubleSpecial = true;
        this._tile.destroying = true;
        // Overwrites the score on the shared data object, which every row tile later receives
        // through _unspawnData.
        data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
        DestroyRows ();
        ScheduledTaskManager.main.WaitUntil (_waitDestroyDele).Then (delegate () {
            TileGameManager.Instance.isDoubleSpecial = false;
            this._tile.destroying = false;
        });
    }

    private void DestroyRows ()
    {
        ScheduledTaskManager.main.WaitFor (0.05f).Then (delegate () {
            if (_rows.Count > 0) {
                ContainerRow row = _rows.Dequeue ();
                foreach (TileContainerBase container in row.rowContainers) {
                    Tile tile = container.GetCurrentTileBesideSpawner ();
                    // Skips empty slots, spider webs, items, quicksand, colour stars and tiles
                    // already in their destroy state.
                    if (tile != null && tile.currentTile != null && tile.tileType != TileTypeEnum.SpiderWeb && tile.tileType != TileTypeEnum.Item && tile.tileType != TileTypeEnum.QuickSand && tile.tileType != TileTypeEnum.ColorStar && !tile.currentTile.TestDestroyState ()) {
                        // Each row tile is flagged by its own spawn state, as the other sweeps do.
                        if (!container.isCaged && !tile.newlySpawned) {
                            tile.speciallyDestroied = true;
                        }
                        tile.Destruct (_unspawnData);
                    }
                }
                // Re-enters through the scheduler rather than the stack: 9 rows take 10 ticks of
                // 0.05s, about 0.5s, before the done flag is set.
                DestroyRows ();
            } else {
                _destroyingRowDone = true;
            }
        });
    }

    private bool WaitDestroyToBeDone (float elapse)
    {
        return _destroyingRowDone;
    }
}
