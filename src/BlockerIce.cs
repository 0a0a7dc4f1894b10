using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// tile ice.
/// </summary>
public class BlockerIce : BlockerBase
{
	
	
	private float _destroyPause;
	private Task _destroyRoutine;
	
	/// <summary>
	/// Init runs before ownerBlocker is set; InitBlocker comes last since it reads ownerBlocker and
	/// subscribes to its clear event.
	/// </summary>
	public BlockerIce (Blocker blocker)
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
		
		// cache effect.
		effect = EffectLibrary.GetInstance ();
		
		// dress me.
		DressMe ();
		
		// init durability.
		InitDurability ();
		
		// init current container.
		InitCurrentContainer ();
		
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
	/// dress me.
	/// </summary>
	private void DressMe ()
	{
		// change blocker type.
		ownerBlocker.blockerSprite.SetSprite (BlockerTypeEnum.Ice.ToString ());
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
	/// Hitting only logs. The ice is removed through Destroy or its clear handler, and both end in
	/// DestroyMe, which unsubscribes before recycling so later clears on the pooled object do not
	/// reach this instance.
	/// </summary>
	public override void Hit ()
	{
		Debug.Log ("blocker is hit~");
	}
	
	/// <summary>
	/// init durability.
	/// </summary>
	public override void InitDurability ()
	{
		// One is enough: DestroyMe never checks durability, so the first qualifying clear removes
		// the ice.
		durability = 1;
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
	private void DestroyMe ()
	{
		// remove event.
		ownerBlocker.OnTileDestriedEvent -= OnTileDestroied;
		// cache current container.
		TileContainerBase currentContainer = ownerBlocker.GetCurrentContainer ();
		// explore effect.
		effect.CrackIce (currentContainer.GetPosition ());
		// increase ice count.
		TileGameManager.Instance.IncreaseIceCount (1);
		// recycle me.
		ObjectPoolManager.Unspawn (ownerBlocker.gameObject);
	}
}
