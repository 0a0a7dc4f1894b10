/*
 * Holds the shared base logic for merges of two special tiles, and subclasses override the empty
 * DoubleSpecialMerge hook. Init caches two raycast layer masks, and InitRayPosition resolves the
 * tile's container once and derives eight probe points from the container's size.
 * ProcessDestroyByContainer and ProcessContainers destroy a neighbouring cell's tile, or, when
 * there is no tile or it is blocked, one of its blockers. The remaining helpers add or remove
 * cells in containersToBeProcessed, a list on the TileGameManager.Instance singleton's tileMerge
 * that all merge objects share.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoubleSpecialMatchBase
{
	/// <summary>
	/// Filled by Init from the TileContainer and Tile raycast layers; both stay zero until Init
	/// runs.
	/// </summary>
	protected int _cLayerMask;
	protected int _tLayerMask;

	/// <summary>
	/// Each edge offset is half the container size plus 0.05 along one axis, so its probe point
	/// lies just outside the tile's own cell.
	/// </summary>
	protected Vector3 _rightOffset;
	protected Vector3 _rightRayCastPoint;

	protected Vector3 _leftOffset;
	protected Vector3 _leftRayCastPoint;

	protected Vector3 _upOffset;
	protected Vector3 _upRayCastPoint;

	protected Vector3 _downOffset;
	protected Vector3 _downRayCastPoint;

	/// <summary>
	/// Corner points use exactly half the container size with no 0.05 margin, so they sit on the
	/// cell's own corner.
	/// </summary>
	protected Vector3 _leftDownRayCastPoint;
	protected Vector3 _rightDownRayCastPoint;

	protected Vector3 _leftUpRayCastPoint;
	protected Vector3 _rightUpRayCastPoint;

	protected Tile _tile;
	public Tile tile
	{
		get { return _tile;}
		set { _tile = value; }
	}

	/// <summary>
	/// Set by InitRayPosition only while null, so it keeps its first container until something
	/// clears it.
	/// </summary>
	protected TileContainerBase _currentContainer;

	protected EffectLibrary effect;

	#region Merging Logic

	/// <summary>
	/// Empty by default, so calling it on the base class does nothing.
	/// </summary>
	public virtual void DoubleSpecialMerge(TileStateData data)
	{
		
	}

	#endregion /* Merging Logic */

	#region Utility

	protected virtual void Init()
	{
		_cLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
		_tLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.Tile);
	}

	/// <summary>
	/// Needs _tile set first. Example: a container size of (1,1) and a tile at (2,3,0) give right
	/// (2.55,3,0), left (1.45,3,0), up (2,3.55,0), down (2,2.45,0), and left-down corner
	/// (1.5,2.5,0).
	/// </summary>
	protected void InitRayPosition()
	{
		if(_currentContainer == null)
		{
			_currentContainer = _tile.GetCurrentContainer();
		}

		_rightOffset = new Vector3(_currentContainer.GetContainerSize().x * 0.5f + 0.05f, 0f, 0f);
		_rightRayCastPoint = _tile.GetTransform().position + _rightOffset;

		_leftOffset = new Vector3( - _currentContainer.GetContainerSize().x * 0.5f - 0.05f, 0f, 0f);
		_leftRayCastPoint = _tile.GetTransform().position + _leftOffset;

		_upOffset = new Vector3(0f, _currentContainer.GetContainerSize().y * 0.5f + 0.05f,0f);
		_upRayCastPoint = _tile.GetTransform().position + _upOffset;

		_downOffset = new Vector3(0f,  -_currentContainer.GetContainerSize().y * 0.5f - 0.05f,0f);
		_downRayCastPoint = _tile.GetTransform().position + _downOffset;

		Vector3 leftDownOffset = new Vector3(- _currentContainer.GetContainerSize().x * 0.5f, - _currentContainer.GetContainerSize().y * 0.5f, 0f);
		_leftDownRayCastPoint = _tile.GetTransform().position + leftDownOffset;

		Vector3 rightDownOffset = new Vector3(_currentContainer.GetContainerSize().x * 0.5f, - _currentContainer.GetContainerSize().y * 0.5f, 0f);
		_rightDownRayCastPoint = _tile.GetTransform().position + rightDownOffset;

		Vector3 leftUpOffset = new Vector3(- _currentContainer.GetContainerSize().x * 0.5f, _currentContainer.GetContainerSize().y * 0.5f, 0f);
		_leftUpRayCastPoint = _tile.GetTransform().position + leftUpOffset;

		Vector3 rightUpOffset = new Vector3(_currentContainer.GetContainerSize().x * 0.5f, _currentContainer.GetContainerSize().y * 0.5f, 0f);
		_rightUpRayCastPoint = _tile.GetTransform().position + rightUpOffset;

	

	}

	/// <summary>
	/// Scans currentMatchedTiles linearly for the same reference, returning false for an empty
	/// list.
	/// </summary>
	bool IsMatchedTile(TileBehaviour testTile)
	{
		bool result = false;

		if(TileGameManager.Instance.tileMerge.currentMatchedTiles.Count > 0)
		{
			foreach(TileBehaviour t in TileGameManager.Instance.tileMerge.currentMatchedTiles)
			{
				if(testTile == t)
				{
					result = true;
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Returns false only when a spider web tile is destructed; a null container, a missing,
	/// blocked or skipped tile, or a blocker hit all return true.
	/// </summary>
	public bool ProcessDestroyByContainer(TileContainerBase container, TileStateData data)
	{
		bool endTile = true;
		if(container != null)
		{
			Tile matchableTile = container.GetCurrentTile();
			if(matchableTile != null && !matchableTile.isBlocked)
			{
				if(matchableTile.tileType == TileTypeEnum.SpiderWeb)
				{
					// A web already in its destroy state is left alone; only newly spawned or
					// newly converted webs skip the speciallyDestroied flag.
					if(!matchableTile.currentTile.TestDestroyState())
					{
						if(!matchableTile.newlySpawned && !matchableTile.newlyConverted)
						{
							matchableTile.speciallyDestroied = true;
						}
						matchableTile.Destruct(data);
						endTile = false;
					}
				}
				else
				{
					// Items, newly converted tiles and tiles already being destroyed are skipped,
					// and the method still returns true.
					if(!matchableTile.newlyConverted && matchableTile.tileType != TileTypeEnum.Item && !matchableTile.newlyConverted && !matchableTile.currentTile.TestDestroyState())
					{
						// Newly spawned tiles and tiles in the current match are destructed
						// without the speciallyDestroied flag.
						if(!matchableTile.newlySpawned && !IsMatchedTile(matchableTile))
						{
							matchableTile.speciallyDestroied = true;
						}
						matchableTile.Destruct(data);
						endTile = true;
					}
				}
			}
			else
			{
				//if the tile is not destructable, check if it is blocked by anything

				List<Blocker> blockers = container.GetCurrentBlockers();
				// Removes at most one blocker per call, picking cage first, then stone, then ice,
				// whatever their order in the list.
				if(blockers != null && blockers.Count > 0)
				{
					Blocker cage = HasCage(blockers);
					if(cage != null)
					{
						cage.speciallyDestroied = true;
						cage.Destruct();
					}
					else
					{
						Blocker stone = HasStone(blockers);
						if(stone != null)
						{
							stone.speciallyDestroied = true;
							stone.Destruct();
						}
						else
						{
							Blocker ice = HasIce(blockers);
							if(ice != null)
							{
								ice.speciallyDestroied = true;
								ice.Destruct();
							}
						}
					}
				}
			}
		}
		return endTile;
	}

	/// <summary>
	/// Returns the first stone of any of the three stone kinds in list order, or null when none is
	/// present.
	/// </summary>
	Blocker HasStone(List<Blocker> blockers)
	{
		Blocker result = null;
		foreach(Blocker blocker in blockers)
		{
			if(blocker.blockerType == BlockerTypeEnum.CrackedStone
			   || blocker.blockerType == BlockerTypeEnum.Stone
			   || blocker.blockerType == BlockerTypeEnum.SpecialStone)
			{
				result = blocker;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first cage in list order, or null.
	/// </summary>
	Blocker HasCage(List<Blocker> blockers)
	{
		Blocker result = null;
		foreach(Blocker blocker in blockers)
		{
			if(blocker.blockerType == BlockerTypeEnum.Cage)
			{
				result = blocker;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first normal or heavy ice blocker in list order, or null.
	/// </summary>
	Blocker HasIce(List<Blocker> blockers)
	{
		Blocker result = null;
		foreach(Blocker blocker in blockers)
		{
			if(blocker.blockerType == BlockerTypeEnum.Ice
			   || blocker.blockerType == BlockerTypeEnum.HeavyIce)
			{
				result = blocker;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps containersToBeProcessed free of duplicates; the Contains check walks the whole list
	/// each time.
	/// </summary>
	protected void AddContainterToProcessList(TileContainerBase cToBeAdded)
	{
		if(!TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeAdded))
		{
			TileGameManager.Instance.tileMerge.containersToBeProcessed.Add(cToBeAdded);
		}
	}

	/// <summary>
	/// Does nothing when the container is not in the list.
	/// </summary>
	protected void RemoveContainerFromProcessList(TileContainerBase cToBeRemoved)
	{
		if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeRemoved))
		{
			TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeRemoved);
		}
	}


	/// <summary>
	/// Containers are handled in list order. Destructing a spider web breaks out of the whole loop,
	/// so no container after the first web is processed.
	/// </summary>
	protected void ProcessContainers(List<TileContainerBase> containers, TileStateData data)
	{
		foreach(TileContainerBase container in containers)
		{
			// Skips containers that test false, such as null entries.
			if(container)
			{
				

				Tile t = container.GetCurrentMatchableTile();
				if(t != null)
				{
					if(!t.isBlocked)
					{
						if(t.tileType == TileTypeEnum.SpiderWeb)
						{
							t.Destruct(data);
							break;
						}
						else
						{
							// Skips the merging tile itself, items, newly converted tiles, tiles
							// booked for conversion and tiles that are not stationary.
							if(!t.newlyConverted && t.tileType != TileTypeEnum.Item && t != _tile && !t.isBookedForConvert 
							   && t.currentTile != null && t.currentTile.TestStationaryState())
							{
								t.Destruct(data);
							}
						}
					}
				}
				else
				{
					//if the tile is not destructable, check if it is blocked by anything
					
					List<Blocker> blockers = container.GetCurrentBlockers();
					if(blockers != null && blockers.Count > 0)
					{
						// Unlike ProcessDestroyByContainer, the first cage or stone in list order
						// wins and ice is never touched. A cage here is destructed without setting
						// speciallyDestroied.
						foreach(Blocker b in blockers)
						{
							if(b.blockerType == BlockerTypeEnum.Cage)
							{
								b.Destruct();
								break;
							}
							else if(b.blockerType == BlockerTypeEnum.Stone || b.blockerType == BlockerTypeEnum.CrackedStone || b.blockerType == BlockerTypeEnum.SpecialStone)
							{
								b.speciallyDestroied = true;
								b.Destruct();
								break;
							}
						}
					}
				}
			}
		}
	}

	#region Kill Tiles Left Overs

	/// <summary>
	/// Each leftover method drops one direction's neighbour list of _currentContainer from
	/// containersToBeProcessed, so InitRayPosition must have set _currentContainer first.
	/// </summary>
	protected void KillTilesLeftLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.leftContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	/// <summary>
	/// Same as the left version, for rightContainers.
	/// </summary>
	protected void KillTilesRightLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.rightContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	protected void KillTilesUpLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.upwardContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	/// <summary>
	/// Same pattern for downwardContainers; entries not in the list are ignored.
	/// </summary>
	protected void KillTilesDownLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.downwardContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	protected void KillTilesLeftUpLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.leftUpContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	/// <summary>
	/// Covers rightUpContainers.
	/// </summary>
	protected void KillTilesRighUpLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.rightUpContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	protected void KillTilesLeftDownLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.leftDownContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	/// <summary>
	/// Covers rightDownContainers; with the other seven it clears all eight directions.
	/// </summary>
	protected void KillTilesRightDownLeftover()
	{
		foreach(TileContainerBase cToBeKilled in _currentContainer.rightDownContainers)
		{
			if(TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeKilled))
			{
				TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeKilled);
			}
			
		}
		
	}

	#endregion /* Kill Tiles Left Overs */

	#endregion /* Utility */


}
