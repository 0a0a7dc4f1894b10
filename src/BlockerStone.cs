using UnityEngine;

/// <summary>
/// blocker stone.
/// </summary>
public class BlockerStone : BlockerBase
{
	
	
	private float _destroyPause;
	
	/// <summary>
	/// InitBlocker reads ownerBlocker, so it runs after the assignments.
	/// </summary>
	public BlockerStone (Blocker blocker)
	{
		ownerBlocker = blocker;
		_stateMachine = blocker.stateMachine;
		InitBlocker ();
	}
	
	/// <summary>
	/// init blocker.
	/// </summary>
	private void InitBlocker ()
	{
		// The Contains check keeps obstacleContainers free of duplicates for this container.
		if (!TileGameManager.Instance.obstacleContainers.Contains(ownerBlocker.currentContainer)){
			TileGameManager.Instance.obstacleContainers.Add(ownerBlocker.currentContainer);
		}
		// register event.
		ownerBlocker.OnTileNeighbourDestroiedEvent += OnTileNeighbourDestroied;
		
		// mark current container as obstacle.
		ownerBlocker.currentContainer.isObstacle = true;

		// init blocker require props on current container.
		ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Filled;
		
		// dress me.
		DressMe ();
		
		// init durability.
		InitDurability ();
		
		// init effect.
		effect = EffectLibrary.GetInstance ();
		
	}
	
	/// <summary>
	/// dress me.
	/// </summary>
	private void DressMe ()
	{
		// change blocker type.
		ownerBlocker.blockerSprite.SetSprite (BlockerTypeEnum.Stone.ToString ());
	}
	
	/// <summary>
	/// ons the tile neighbour destroied.
	/// </summary>
	private void OnTileNeighbourDestroied (TileBehaviour destroiedTile)
	{
		// Quicksand clears are ignored. Both inner branches do the same thing: any clear not
		// converted by an item scores once, adds one to the stone count and cracks this stone.
		if (destroiedTile.tileType != TileTypeEnum.QuickSand && destroiedTile != null) {
			if (destroiedTile.destroiedByFive && !destroiedTile.convertedByItem) {
				
				// pause.
				_destroyPause = TileGameManager.Instance.configData.destroyPause;
				// cache combo score.
				int comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
				
				// increase score count.
				TileGameManager.Instance.IncreaseScoreCount (comboScore);
				// increase stone count.
				TileGameManager.Instance.IncreaseStoneCount (1);
				
				// DestroyRoutine keeps the blocker in place. It unsubscribes, plays the crack
				// effect and turns this into CrackedStone, so a stone absorbs exactly one
				// qualifying clear.
				DestroyRoutine ();
			} else if (!destroiedTile.convertedByItem) {

				// pause.
				_destroyPause = TileGameManager.Instance.configData.destroyPause;
				// cache combo score.
				int comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
				
				// increase score count.
				TileGameManager.Instance.IncreaseScoreCount (comboScore);
				// increase stone count.
				TileGameManager.Instance.IncreaseStoneCount (1);
				
				DestroyRoutine ();
			}
			
		}
	}
	
	/// <summary>
	/// convert to cracked stone.
	/// </summary>
	private void CovertToCrackedStone ()
	{
		// convert to cracked stone.
		ownerBlocker.blockerType = BlockerTypeEnum.CrackedStone;
		// mark me newly converted.
		ownerBlocker.SetNewlyConvert ();
	}
	
	/// <summary>
	/// init durability.
	/// </summary>
	public override void InitDurability ()
	{
	}
	
	/// <summary>
	/// when the tile on me is hit.
	/// </summary>
	public override void Hit ()
	{
		
	}
	
	/// <summary>
	/// tile destroyed.
	/// </summary>
	public override void Destroy ()
	{
		// cache combo score.
		int comboScore = TileGameManager.Instance.GetComboScore (
			                      ConfigContext.Instance.configFiles.scorePoint
			                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
		                      );
		// increase score count.
		TileGameManager.Instance.IncreaseScoreCount (comboScore);
		// increase stone count.
		TileGameManager.Instance.IncreaseStoneCount (1);
		// start destroying procedure.
		DestroyRoutine ();
	}
	
	/// <summary>
	/// destroy me.
	/// </summary>
	private void DestroyRoutine ()
	{
		// remove destroy event.
		ownerBlocker.OnTileNeighbourDestroiedEvent -= OnTileNeighbourDestroied;
		// cache current container.
		TileContainerBase currentContainer = ownerBlocker.GetCurrentContainer ();
		// explore effect.
		effect.CrackStone (currentContainer.GetPosition ());
		// convert to cracked stone.
		CovertToCrackedStone ();
	}
}
