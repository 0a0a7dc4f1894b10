using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// blocker stone.
/// </summary>
public class BlockerSpecialStone : BlockerBase
{
	
	private Task _destroyRoutine;
	private tk2dTextMesh _txtMesh;
	/// <summary>
	/// True means nothing is pending. DestroyMe sets it to false, and the next OnLateUpdate
	/// finishes the removal once and then sets it back.
	/// </summary>
	private bool _destroyedDone = false;

	public BlockerSpecialStone (Blocker blocker)
	{
		ownerBlocker = blocker;
		// Subscribed here and removed only in OnLateUpdate after destruction, so the handler stays
		// attached for the stone's whole life.
		ownerBlocker.LateUpdateEvent += OnLateUpdate;
		// Text mesh showing the remaining durability; it is updated on each wear step.
		_txtMesh = ownerBlocker.GetComponentInChildren<tk2dTextMesh> ();
		_stateMachine = blocker.stateMachine;

		InitBlocker ();
	}
	
	/// <summary>
	/// init blocker.
	/// </summary>
	private void InitBlocker ()
	{
		if (!TileGameManager.Instance.obstacleContainers.Contains(ownerBlocker.currentContainer)){
			TileGameManager.Instance.obstacleContainers.Add(ownerBlocker.currentContainer);
		}
		// Set before anything else so OnLateUpdate does nothing until DestroyMe clears it.
		_destroyedDone = true;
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
		ownerBlocker.blockerSprite.SetSprite (BlockerTypeEnum.SpecialStone.ToString ());
	}

	/// <summary>
	/// ons the tile neighbour destroied.
	/// </summary>
	private void OnTileNeighbourDestroied (TileBehaviour destroiedTile)
	{
		// Quicksand clears are ignored. So is every clear while the blocker is flagged newly
		// converted, so after a wear step further neighbour clears do nothing until that flag is
		// cleared.
		if (destroiedTile.tileType != TileTypeEnum.QuickSand && destroiedTile != null && !this.ownerBlocker.newlyConverted) {
			// Both branches apply the same wear; together they ignore any tile with
			// convertedByItem set.
			if (destroiedTile.destroiedByFive && !destroiedTile.convertedByItem) {
				// Durability counts down to 1, and the next qualifying clear destroys the stone. A
				// stone starting at 3 shows 2, then 1, and the third clear removes it. Each wear
				// step scores and adds one to the stone count, as does the destroying step.
				if (durability > 1) {
					durability--;
					ownerBlocker.SetNewlyConvert ();

					// change text.
					_txtMesh.text = durability.ToString ();
					// explore stone.
					effect.CrackStone (ownerBlocker.GetCurrentContainer ().GetPosition ());
					// cache combo score.
					int comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
					
					// increase score count.
					TileGameManager.Instance.IncreaseScoreCount (comboScore);
					// increase stone count.
					TileGameManager.Instance.IncreaseStoneCount (1);
					
				} else {
					// destroy me.
					DestroyMe ();
				}
				
			} else if (!destroiedTile.convertedByItem) {
				if (durability > 1) {
					durability--;
					ownerBlocker.SetNewlyConvert ();

					// change text.
					_txtMesh.text = durability.ToString ();
					// explore stone.
					effect.CrackStone (ownerBlocker.GetCurrentContainer ().GetPosition ());
					// cache combo score.
					int comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
					
					// increase score count.
					TileGameManager.Instance.IncreaseScoreCount (comboScore);
					// increase stone count.
					TileGameManager.Instance.IncreaseStoneCount (1);
				} else {
					// destroy me.
					DestroyMe ();
				}
				
			}
		}
	}

	
	/// <summary>
	/// init durability.
	/// </summary>
	public override void InitDurability ()
	{
		// set durability.
		durability = ownerBlocker.durability;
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
		// A direct hit follows the same rule as a neighbour clear, without the quicksand or
		// newly-converted checks.
		if (durability > 1) {
			durability--;
			ownerBlocker.SetNewlyConvert ();
			// change text.
			_txtMesh.text = durability.ToString ();
			// explore stone.
			effect.CrackStone (ownerBlocker.GetCurrentContainer ().GetPosition ());
			// cache combo score.
			int comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
			
			// increase score count.
			TileGameManager.Instance.IncreaseScoreCount (comboScore);
			// increase stone count.
			TileGameManager.Instance.IncreaseStoneCount (1);
		} else {
			// destroy me.
			DestroyMe ();
		}
	}
	
	/// <summary>
	/// destroy me.
	/// </summary>
	private void DestroyMe ()
	{

		// increase destroied tile count on current ground container's column.
		ownerBlocker.currentContainer.groundContainer.IncreaseDestroiedColumTileCount ();

		// mute.
		ownerBlocker.Mute (true);

		// cache combo score.
		int comboScore = TileGameManager.Instance.GetComboScore (
			                      ConfigContext.Instance.configFiles.scorePoint
			                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
		                      );
		
		// increase score count.
		TileGameManager.Instance.IncreaseScoreCount (comboScore);
		// increase stone count.
		TileGameManager.Instance.IncreaseStoneCount (1);

		// remove this container from obstacle container list.
		TileGameManager.Instance.obstacleContainers.Remove (ownerBlocker.currentContainer);

		// remove event.
		ownerBlocker.OnTileNeighbourDestroiedEvent -= OnTileNeighbourDestroied;

		// cache current container.
		TileContainerBase currentContainer = ownerBlocker.GetCurrentContainer();
		// explore effect.
		effect.CrackStone (currentContainer.GetPosition ());

		// trigger to generate special tile.
		currentContainer.OnTileDestroied(null);


		// The container release and recycling are deferred to OnLateUpdate instead of happening
		// here.
		_destroyedDone = false;
	}

	/// <summary>
	/// Runs once: the flag is reset first, and the handler is removed before the object returns to
	/// the pool.
	/// </summary>
	private void OnLateUpdate(){
		if (!_destroyedDone){
			_destroyedDone = true;
			TriggerToSpawnAll();
			// mark current container as unfilled.
			ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Unfilled;

			// mark current container is not a obstacle.
			ownerBlocker.currentContainer.isObstacle = false;
			
			// mark just destroied on current container.
			ownerBlocker.currentContainer.SetJustDestroiedMarkOn (4);
			
			// mark the column changed flag.
			ownerBlocker.currentContainer.groundContainer.column.changed = true;
			
			// remove event.
			ownerBlocker.LateUpdateEvent -= OnLateUpdate;
			// recycle.
			ObjectPoolManager.Unspawn (ownerBlocker.gameObject);
		}
	}
}
