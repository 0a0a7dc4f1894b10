/*
 * Handles a combo with a match-five or a special tile. It gathers every plain tile of one colour,
 * converts each into a T or a line special tile, and then destroys them one by one.
 * DoubleSpecialMerge raises the busy flags, chooses the colour and the conversion from the combo
 * tile and the tile it was switched with, and awards the matching combo score. It then destructs
 * the two source tiles and starts DestroyConvertedTiles. That method removes one queued tile every
 * two frames and sets a done flag at the end. After three frames, a WaitUntil on that flag clears
 * the busy flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConvertSameColorToSpecialMatch : DoubleSpecialMatchBase
{
    /// <summary>
    /// Tiles of the chosen colour, filled in activeTiles order during the merge and drained by
    /// DestroyConvertedTiles.
    /// </summary>
    private Queue<Tile> _tilesToBeConvert = new Queue<Tile> ();
    private TileElementEnum testElementType;
    private TileTypeEnum targetMatchType;
    private TileStateData _unspawnData;
    private bool _unspawnDone;
    private UntilTaskPredicate _waitUnspawnDoneDele;

    public ConvertSameColorToSpecialMatch (Tile tile)
    {
        _tile = tile;
        // The predicate is built once here and polls _unspawnDone, which the merge resets each
        // run.
        _waitUnspawnDoneDele = new UntilTaskPredicate (WaitDestroyDone);
        Init ();
        _currentContainer = _tile.GetCurrentContainer ();
    }

    public override void DoubleSpecialMerge (TileStateData data)
    {
        _unspawnData = data;
        TileGameManager.Instance.isDoubleSpecial = true;
        this._tile.destroying = true;
        _unspawnDone = false;
        TileBehaviour source = data.sourceTile;
        TileBehaviour using_tile = data.switchTile;
        data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
        // A match-five takes its colour from the switched tile; any other combo tile uses its own
        // colour.
        if (_tile.tileType == TileTypeEnum.MatchFive) {
            foreach (Tile t in TileGameManager.Instance.activeTiles) {
                // Only Normal, DiscolourTile, TimeBomb and TimeBonus tiles qualify; each one's
                // container is registered as it is queued.
                if (t.tileType == TileTypeEnum.Normal || t.tileType == TileTypeEnum.DiscolourTile || t.tileType == TileTypeEnum.TimeBomb || t.tileType == TileTypeEnum.TimeBonus) {
                    if (t.tileElementType == using_tile.tileElementType) {
                        _tilesToBeConvert.Enqueue (t);
                        AddContainterToProcessList (t.GetCurrentContainer ());
                    }
                }
            }
        } else {
            foreach (Tile t in TileGameManager.Instance.activeTiles) {
                if (t.tileType == TileTypeEnum.Normal || t.tileType == TileTypeEnum.DiscolourTile || t.tileType == TileTypeEnum.TimeBomb || t.tileType == TileTypeEnum.TimeBonus) {
                    if (t.tileElementType == this._tile.tileElementType) {
                        _tilesToBeConvert.Enqueue (t);
                        AddContainterToProcessList (t.GetCurrentContainer ());
                    }
                }
            }
        }
        // Conversion by pairing: five with T, or T alone, makes T tiles and scores T-and-five;
        // five with a line special, or a line special alone, makes random line specials and scores
        // special-and-five; a five paired with any other type converts nothing and awards no combo
        // score, but its tiles are still destroyed.
        if (_tile.tileType == TileTypeEnum.MatchFive) {
            if (using_tile.tileType == TileTypeEnum.MatchT) {
                foreach (Tile tile in _tilesToBeConvert) {
                    if (!tile.currentTile.TestDestroyState ()) {
                        tile.convertedByItem = true;
                        tile.convertedByFive = true;
                        tile.ConvertToT ();
                    }
                }
                TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchTAndFive);
                int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroyTAndFive);
                TileGameManager.Instance.IncreaseScoreCount (score);
            } else if (using_tile.tileType == TileTypeEnum.SpecialHorizon || using_tile.tileType == TileTypeEnum.SpecialVertical) {
                foreach (Tile tile in _tilesToBeConvert) {
                    // Range with int arguments returns 0 to 100 inclusive; values 51 to 100 pick
                    // horizontal and 0 to 50 pick vertical, so 50 of 101 outcomes give horizontal.
                    int ran = UnityEngine.Random.Range (0, 101);
                    bool horizon = ran > 50 ? true : false;
                    if (horizon) {
                        if (!tile.currentTile.TestDestroyState ()) {
                            tile.convertedByItem = true;
                            tile.ConvertToSpecialHorizon ();
                        }
                    } else {
                        if (!tile.currentTile.TestDestroyState ()) {
                            tile.convertedByItem = true;
                            tile.ConvertToSpecialVertical ();
                        }
                    }
                }
                TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchSpecialAndFive);
                int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroySpecialAndFive);
                TileGameManager.Instance.IncreaseScoreCount (score);
            }
        } else if (_tile.tileType == TileTypeEnum.MatchT) {
            foreach (Tile tile in _tilesToBeConvert) {
                if (!tile.currentTile.TestDestroyState ()) {
                    tile.convertedByItem = true;
                    tile.convertedByFive = true;
                    tile.ConvertToT ();
                }
            }
            TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchTAndFive);
            int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroyTAndFive);
            TileGameManager.Instance.IncreaseScoreCount (score);
        } else if (_tile.tileType == TileTypeEnum.SpecialHorizon || _tile.tileType == TileTypeEnum.SpecialVertical) {
            foreach (Tile tile in _tilesToBeConvert) {
                int ran = UnityEngine.Random.Range (0, 101);
                bool horizon = ran > 50 ? true : false;
                if (horizon) {
                    if (!tile.currentTile.TestDestroyState ()) {
                        tile.convertedByItem = true;
                        tile.ConvertToSpecialHorizon ();
                    }
                } else {
                    if (!tile.currentTile.TestDestroyState ()) {
                        tile.convertedByItem = true;
                        tile.ConvertToSpecialVertical ();
                    }
                }
            }
            TileGameManager.Instance.IncreaseItemCount (ItemTypeEnum.MatchSpecialAndFive);
            int score = TileGameManager.Instance.GetComboScore (ConfigContext.Instance.configFiles.scorePoint.destroySpecialAndFive);
            TileGameManager.Instance.IncreaseScoreCount (score);
        }

        // Each source tile is destructed only if it still has a currentTile that is not already in
        // its destroy state.
        if (source != null && source.currentTile != null && !source.currentTile.TestDestroyState ()) {
            source.Destruct (data);
        }
        if (using_tile != null && using_tile.currentTile != null && !using_tile.currentTile.TestDestroyState ()) {
            using_tile.Destruct (data);
        }
        // The first dequeue happens two frames later, so the Peek below still sees the queue's
        // first tile.
        this.DestroyConvertedTiles ();
        if (_tilesToBeConvert.Count > 0) {
            testElementType = _tilesToBeConvert.Peek ().tileElementType;
            targetMatchType = _tilesToBeConvert.Peek ().tileType;
        }
        // The three-frame delay comes before the WaitUntil starts polling the done flag.
        ScheduledTaskManager.main.WaitForFrame (3).Then (delegate ()  {
            ScheduledTaskManager.main.WaitUntil (_waitUnspawnDoneDele).Then (delegate () {
                TileGameManager.Instance.isDoubleSpecial = false;
                this._tile.destroying = false;
            });
        });
    }

    private void DestroyConvertedTiles ()
    {
        // Each tick waits two frames and destroys one tile: six queued tiles make seven ticks,
        // about fourteen frames, before _unspawnDone is set.
        ScheduledTaskManager.main.WaitForFrame (2).Then (delegate () {
            if (_tilesToBeConvert.Count > 0) {
                Tile tile = _tilesToBeConvert.Dequeue ();
                if (tile.currentTile != null && !tile.currentTile.TestDestroyState ()) {
                    tile.Destruct (_unspawnData);
                }
                // The recursive call only schedules the next tick, so this tile's container is
                // removed from the process list before the next tile is taken.
                DestroyConvertedTiles ();
                RemoveContainerFromProcessList (tile.GetCurrentContainer ());
            } else {
                _unspawnDone = true;
            }
        });
    }

    private bool WaitDestroyDone (float elapse)
    {
        return _unspawnDone;
    }
    
}
