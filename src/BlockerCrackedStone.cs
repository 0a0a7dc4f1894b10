/*
 * Cracked stone behaviour: holds its container as a filled obstacle and breaks when a neighbouring
 * tile is destroyed. Destroy scores and counts the stone, then calls the container's
 * OnTileDestroied with null. The owner's next LateUpdate requests refills, frees the container and
 * returns the blocker to the pool.
 */
using UnityEngine;

public class BlockerCrackedStone : BlockerBase
{
    private Task _destroyRoutine;
    private float _destroyPause;
    private bool _destroyedDone;
    public BlockerCrackedStone(Blocker blocker)
    {
        ownerBlocker = blocker;
        _stateMachine = blocker.stateMachine;
        InitBlocker();
    }

    private void InitBlocker()
    {
        if (!TileGameManager.Instance.obstacleContainers.Contains(ownerBlocker.currentContainer))
        {
            TileGameManager.Instance.obstacleContainers.Add(ownerBlocker.currentContainer);
        }
        _destroyedDone = true;
        ownerBlocker.LateUpdateEvent += OnLateUpdate;
        ownerBlocker.OnTileNeighbourDestroiedEvent += OnTileNeighbourDestroied;
        ownerBlocker.currentContainer.isObstacle = true;
        ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Filled;
        effect = EffectLibrary.GetInstance();
        DressMe();
        InitDurability();
    }
    private void DressMe()
    {
        ownerBlocker.blockerSprite.SetSprite(BlockerTypeEnum.CrackedStone.ToString());
    }
    private void OnTileNeighbourDestroied(TileBehaviour destroiedTile)
    {
        // QuickSand neighbours are ignored, as is any neighbour destroyed in the frame this
        // blocker was newly converted. Both branches require that the tile was not converted by an
        // item, so destroiedByFive does not change the outcome.
        if (destroiedTile != null && destroiedTile.tileType != TileTypeEnum.QuickSand)
        {
            if (!ownerBlocker.newlyConverted)
            {
                if (destroiedTile.destroiedByFive && !destroiedTile.convertedByItem)
                {
                    _destroyPause = TileGameManager.Instance.configData.destroyPause;
                    Destroy();
                }
                else
                {
                    if (!destroiedTile.convertedByItem)
                    {
                        _destroyPause = TileGameManager.Instance.configData.destroyPause;
                        Destroy();
                    }
                }
            }
        }
    }

    public override void InitDurability()
    {

    }

    public override void Hit()
    {

    }

    public override void Destroy()
    {
        // Removing the neighbour handler keeps later neighbour destructions from calling Destroy
        // again. The collider is muted and the container leaves the obstacle list at once, while
        // isObstacle stays set until LateUpdate.
        _destroyPause = TileGameManager.Instance.configData.destroyPause;
        ownerBlocker.currentContainer.groundContainer.IncreaseDestroiedColumTileCount();
        ownerBlocker.Mute(true);

        TileGameManager.Instance.obstacleContainers.Remove(ownerBlocker.currentContainer);
        ownerBlocker.OnTileNeighbourDestroiedEvent -= OnTileNeighbourDestroied;
        m_currentTileContainerBase = ownerBlocker.GetCurrentContainer();
        effect.CrackStone(m_currentTileContainerBase.transform.position);
        int comboScore = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.GetDestroyScoreByBlockerType(ownerBlocker.blockerType));
        TileGameManager.Instance.IncreaseScoreCount(comboScore);
        TileGameManager.Instance.IncreaseStoneCount(1);
        m_currentTileContainerBase.OnTileDestroied(null);

        ownerBlocker.currentContainer.groundContainer.column.changed = true;
        _destroyedDone = false;
    }

    private void OnLateUpdate()
    {
        // Spawning is requested while the container is still an obstacle, and isObstacle is
        // cleared afterwards; the handler removes itself, so it runs once.
        if (!_destroyedDone)
        {
            _destroyedDone = true;
            TriggerToSpawnAll();
            ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Unfilled;
            ownerBlocker.currentContainer.isObstacle = false;
            ownerBlocker.currentContainer.SetJustDestroiedMarkOn(4);
            ownerBlocker.LateUpdateEvent -= OnLateUpdate;
            ObjectPoolManager.Unspawn(ownerBlocker.gameObject);
        }
    }
}
