/*
 * Cage behaviour: marks its container caged and registers it once as an obstacle. It breaks when
 * the caged container's tile is destroyed or when Destroy is called. Either path scores once and
 * defers the cleanup to the owner's next LateUpdate. The cleanup uncages the container, requests
 * refills below it and returns the blocker object to the pool.
 */
using UnityEngine;

public class BlockerCage : BlockerBase
{
    private Task _destroyRoutine;
    private float _destroyPause;
    private bool _destroyedDone;

    public BlockerCage(Blocker blocker)
    {
        Init();
        effect = EffectLibrary.GetInstance();
        ownerBlocker = blocker;
        _stateMachine = blocker.stateMachine;
        InitBlocker();
    }

    private void InitBlocker()
    {
        _destroyedDone = true;
        ownerBlocker.OnTileDestriedEvent += OnTileDestroied;
        ownerBlocker.LateUpdateEvent += OnLateUpdate;
        ownerBlocker.currentContainer.isCaged = true;
        if(!TileGameManager.Instance.obstacleContainers.Contains(ownerBlocker.currentContainer))
        {
            TileGameManager.Instance.obstacleContainers.Add(ownerBlocker.currentContainer);
        }
        DressMe();
        InitDurability();
    }

    private void DressMe()
    {
        ownerBlocker.blockerSprite.SetSprite(BlockerTypeEnum.Cage.ToString());
    }

    private void OnTileDestroied(TileBehaviour destroiedTile)
    {
        // A tile converted by an item does not break the cage. A specially destroyed tile shows
        // the cage score at once and has its flag reset; otherwise the score is stored on the tile
        // as extraScore.
        if (destroiedTile != null && !destroiedTile.convertedByItem && !destroied)
        {
            destroied = true;
            comboScore = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.GetDestroyScoreByBlockerType(ownerBlocker.blockerType));
            TileGameManager.Instance.IncreaseScoreCount(comboScore);
            if (destroiedTile.speciallyDestroied)
            {
                destroiedTile.speciallyDestroied = false;

                FloatScoreData floatScoreData = GetScoreData(comboScore.ToString());
                showScore.Show(floatScoreData);
            }
            else
            {
                destroiedTile.extraScore = comboScore;
            }

            effect.Cage(ownerBlocker.GetTransform().position);
            DestroyMe();
        }
    }

    public override void Hit()
    {

    }

    public override void InitDurability()
    {
        durability = 1;
    }

    public override void Destroy()
    {
        // The guard keeps repeated Destroy calls, or a Destroy after the tile broke the cage, from
        // scoring twice.
        if (!destroied)
        {
            destroied = true;
            int comboScore = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.GetDestroyScoreByBlockerType(ownerBlocker.blockerType));
            TileGameManager.Instance.IncreaseScoreCount(comboScore);

            FloatScoreData floatScoreData = GetScoreData(comboScore.ToString());
            showScore.Show(floatScoreData);

            DestroyMe();
        }
    }

    /// <summary>
    /// Only arms the flag; the cleanup waits for the owner's LateUpdate, after this frame's Update
    /// calls.
    /// </summary>
    private void DestroyMe()
    {
        _destroyPause = TileGameManager.Instance.configData.destroyPause;
        _destroyedDone = false;
    }

    private void OnLateUpdate()
    {
        // Runs once per arming. isCaged is cleared before the spawn walk. The handlers are removed
        // before the object goes back to the pool, so a reused blocker no longer calls this cage.
        // A container left with no tile is marked Unfilled.
        if (!_destroyedDone)
        {
            _destroyedDone = true;
            ownerBlocker.currentContainer.isCaged = false;
            CageTriggerToSpawnAll();
            ownerBlocker.OnTileDestriedEvent -= OnTileDestroied;
            ownerBlocker.LateUpdateEvent -= OnLateUpdate;
            ownerBlocker.currentContainer.groundContainer.column.changed = true;
            Tile tileBase = ownerBlocker.currentContainer.GetCurrentTile();
            if (!tileBase)
            {
                ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Unfilled;
            }
            ObjectPoolManager.Unspawn(ownerBlocker.gameObject);
        }
    }
}
