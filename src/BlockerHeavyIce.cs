using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// blocker heavy ice.
/// </summary>
public class BlockerHeavyIce : BlockerBase
{
	
	/// <summary>
	/// Init runs before ownerBlocker is assigned; InitBlocker comes last because it reads
	/// ownerBlocker and subscribes to its clear event.
	/// </summary>
	public BlockerHeavyIce (Blocker blocker)
	{
		Init ();
		ownerBlocker = blocker;
		_stateMachine = blocker.stateMachine;
		InitBlocker ();
	}

	/// <summary>
	/// init blocker.
	/// </summary>
	private void InitBlocker ()
	{
		// register event.
		ownerBlocker.OnTileDestriedEvent += OnTileDestroied;
		
		// dress me.
		DressMe ();
		
		// init current container.
		InitCurrentContainer ();
		
		// init durability.
		InitDurability ();
		
		// init effect.
		effect = EffectLibrary.GetInstance ();
		
	}
	
	/// <summary>
	/// ons the tile destroied.
	/// </summary>
	private void OnTileDestroied (TileBehaviour destroiedTile)
	{
		// if not in cage.
		if (!ownerBlocker.currentContainer.isCaged && destroiedTile != null) {
			
			// cache combo score.
			comboScore = TileGameManager.Instance.GetComboScore (
				                      ConfigContext.Instance.configFiles.scorePoint
				                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
			                      );
			
			// increase score count.
			TileGameManager.Instance.IncreaseScoreCount (comboScore);
			// cache tile extra score.
			destroiedTile.extraScore = comboScore;
			
			// destroy me.
			DestroyMe ();	
		}

	}

	/// <summary>
	/// dress me.
	/// </summary>
	private void DressMe ()
	{
		// change blocker type.
		ownerBlocker.blockerSprite.SetSprite (BlockerTypeEnum.HeavyIce.ToString ());
	}
	
	/// <summary>
	/// init current container.
	/// </summary>
	private void InitCurrentContainer ()
	{
		
		// caching blockers list.
		List<Blocker> blockers = ownerBlocker.currentContainer.GetCurrentBlockers ();
		// caching current tile.
		Tile tile = ownerBlocker.currentContainer.GetCurrentTile ();
		

	}
	
	/// <summary>
	/// init durability.
	/// </summary>
	public override void InitDurability ()
	{
		// set durability.
		durability = 2;
	}
	
	/// <summary>
	/// when the tile on me is hit.
	/// </summary>
	public override void Hit ()
	{
		// Hit only logs; durability changes only in DestroyMe.
		Debug.Log ("heavy ice is hit.");
	}
	
	/// <summary>
	/// tile destroyed.
	/// </summary>
	public override void Destroy ()
	{
		
		// set combo score.
		comboScore = TileGameManager.Instance.GetComboScore (
			                      ConfigContext.Instance.configFiles.scorePoint
			                      .GetDestroyScoreByBlockerType (ownerBlocker.blockerType)
		                      );
		
		// increase score count.
		TileGameManager.Instance.IncreaseScoreCount (comboScore);
		
		// create score data.
		FloatScoreData scoreData = GetScoreData (comboScore.ToString ());
		
		// show score.
		showScore.Show (scoreData);
		
		// destroy me.
		DestroyMe ();
		
	}
	
	/// <summary>
	/// destroy me.
	/// </summary>
	public void DestroyMe ()
	{
		// Above 2 the blocker cracks and loses one durability but stays heavy ice. Otherwise it
		// becomes Ice in place: the type changes, the ice count rises by one and its own clear
		// handler is removed, so this object reacts to no further clears.
		if (durability > 2) {
			Debug.Log ("?????: " + durability);

			// cache current container.
			TileContainerBase currentContainer = ownerBlocker.GetCurrentContainer ();
			// explore.
			effect.CrackIce (currentContainer.GetPosition ());
			// merk me newly converted.
			ownerBlocker.SetNewlyConvert ();
			// decrease durability count.
			durability--;
		} else {
			// convert into ice.
			ownerBlocker.blockerType = BlockerTypeEnum.Ice;
			
			// cache current container.
			TileContainerBase currentContainer = ownerBlocker.GetCurrentContainer ();
			// explore.
			effect.CrackIce (currentContainer.GetPosition ());
			// increase ice count.
			TileGameManager.Instance.IncreaseIceCount (1);
			// merk me newly converted.
			ownerBlocker.SetNewlyConvert ();

			// remove event.
			ownerBlocker.OnTileDestriedEvent -= OnTileDestroied;

		}


	}
}
