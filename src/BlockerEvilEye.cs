using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// blocker evil eye.
/// </summary>
public class BlockerEvilEye : BlockerBase
{
	private Task _destroyRoutine;
	private Task _grayTileRoutine;
	private float _destroyPause = 0f;
	private RayCaster _rayCaster;
	private TileContainerBase _currentContainer;
	private int _cLayerMask;
	private TileContainerBase _neighborUp;
	private TileContainerBase _neighborLeft;
	private TileContainerBase _neighborRight;
	private TileContainerBase _neighborDown;
	private TileContainerBase _neighborLeftUp;
	private TileContainerBase _neighborRightUp;
	private TileContainerBase _neighborLeftDown;
	private TileContainerBase _neighborRightDown;
	private List<TileContainerBase> _neighbourList;
	private Vector3 _rightRayCastPoint;
	private Vector3 _leftRayCastPoint;
	private Vector3 _upRayCastPoint;
	private Vector3 _downRayCastPoint;
	private Vector3 _rightUpRayCastPoint;
	private Vector3 _rightDownRayCastPoint;
	private Vector3 _leftUpRayCastPoint;
	private Vector3 _leftDownRayCastPoint;
	/// <summary>
	/// Starts at 0, so a move-finished event carrying 0 is ignored; after that each distinct move
	/// count is handled once.
	/// </summary>
	private int lastMoveCount = 0;

	/// <summary>
	/// ownerBlocker and _stateMachine are set first because InitBlocker reads ownerBlocker
	/// throughout.
	/// </summary>
	public BlockerEvilEye (Blocker blocker)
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
		if (!TileGameManager.Instance.obstacleContainers.Contains (ownerBlocker.currentContainer)) {
			TileGameManager.Instance.obstacleContainers.Add (ownerBlocker.currentContainer);
		}
		// Order matters below: _transform and _currentContainer must be cached before
		// InitRayPosition reads their position and size, and the ray points must exist before
		// CacheNeighbors casts from them.
		_transform = ownerBlocker.GetTransform ();
		
		// cache rayCaster.
		_rayCaster = ownerBlocker.rayCaster;
		
		// cache container layer masks.
		_cLayerMask = LayerMaskUtil.GetRaycastLayer (LayerMaskEnum.TileContainer);
		
		// register move finished event.
		TileGameManager.Instance.OnMoveFinishedEvent += OnMoveFinishedEvent;
		
		// cache current container.
		_currentContainer = ownerBlocker.currentContainer;
		
		// mark current container as obstacle.
		ownerBlocker.currentContainer.isObstacle = true;
		
		// init blocker require props on current container.
		ownerBlocker.currentContainer.haveStockTile = false;
		ownerBlocker.currentContainer.proletariatContainer = false;
		ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Filled;
		
		// init ray casting points.
		InitRayPosition ();
		
		// dress me.
		DressMe ();
		
		// init durability.
		InitDurability ();
		
		// cache neighbour container list.
		CacheNeighbors ();
		
	}
	
	/// <summary>
	/// cache neighbors.
	/// </summary>
	private void CacheNeighbors ()
	{
		// Rebuilt from scratch. Only containers this eye books go into the list, so a container
		// already booked by another eye is left to that eye.
		_neighbourList = new List<TileContainerBase> ();

		// cast ray down.
		RaycastHit2D rayCastResultOnDown = _rayCaster.CastRayDown (_downRayCastPoint, 0.3f, _cLayerMask);
		// Each ray is 0.3 long and starts just outside this cell. At the board edge or over a gap
		// nothing is hit, and that direction stays unset.
		if (rayCastResultOnDown.collider) {
			// get tile container.
			_neighborDown = rayCastResultOnDown.transform.GetComponent<TileContainerBase> ();
			// Booking is checked and set together, so no container is listed twice.
			if (!_neighborDown.isBookedByEye) {
				_neighborDown.isBookedByEye = true;
				// add to list.
				_neighbourList.Add (_neighborDown);	
			}

		}
		
		// cast ray up.
		RaycastHit2D rayCastResultOnUp = _rayCaster.CastRayUp (_upRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnUp.collider) {
			_neighborUp = rayCastResultOnUp.transform.GetComponent<TileContainerBase> ();
			if (!_neighborUp.isBookedByEye) {
				_neighborUp.isBookedByEye = true;
				_neighbourList.Add (_neighborUp);
			}
		}
		
		// cast ray left.
		RaycastHit2D rayCastResultOnLeft = _rayCaster.CastRayLeft (_leftRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnLeft.collider) {
			_neighborLeft = rayCastResultOnLeft.transform.GetComponent<TileContainerBase> ();
			if (!_neighborLeft.isBookedByEye) {
				_neighborLeft.isBookedByEye = true;
				_neighbourList.Add (_neighborLeft);
			}

		}
		
		// cast ray right.
		RaycastHit2D rayCastResultOnRight = _rayCaster.CastRayRight (_rightRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnRight.collider) {
			_neighborRight = rayCastResultOnRight.transform.GetComponent<TileContainerBase> ();
			if (!_neighborRight.isBookedByEye) {
				_neighborRight.isBookedByEye = true;
				_neighbourList.Add (_neighborRight);
			}

		}

		// cast ray left down.
		RaycastHit2D rayCastResultOnLeftDown = _rayCaster.CastRayLeftDown (_leftDownRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnLeftDown.collider) {
			// get tile container.
			_neighborLeftDown = rayCastResultOnLeftDown.transform.GetComponent<TileContainerBase> ();
			if (!_neighborLeftDown.isBookedByEye) {
				_neighborLeftDown.isBookedByEye = true;
				// add to list.
				_neighbourList.Add (_neighborLeftDown);	
			}
			
		}

		// cast ray right down.
		RaycastHit2D rayCastResultOnRightDown = _rayCaster.CastRayRightDown (_rightDownRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnRightDown.collider) {
			// get tile container.
			_neighborRightDown = rayCastResultOnRightDown.transform.GetComponent<TileContainerBase> ();
			if (!_neighborRightDown.isBookedByEye) {
				_neighborRightDown.isBookedByEye = true;
				// add to list.
				_neighbourList.Add (_neighborRightDown);	
			}
			
		}

		// cast ray left up.
		RaycastHit2D rayCastResultOnLeftUp = _rayCaster.CastRayLeftUp (_leftUpRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnLeftUp.collider) {
			// get tile container.
			_neighborLeftUp = rayCastResultOnLeftUp.transform.GetComponent<TileContainerBase> ();
			if (!_neighborLeftUp.isBookedByEye) {
				_neighborLeftUp.isBookedByEye = true;
				// add to list.
				_neighbourList.Add (_neighborLeftUp);	
			}
			
		}

		// cast ray right up.
		RaycastHit2D rayCastResultOnRightUp = _rayCaster.CastRayRightUp (_rightUpRayCastPoint, 0.3f, _cLayerMask);
		if (rayCastResultOnRightUp.collider) {
			// get tile container.
			_neighborRightUp = rayCastResultOnRightUp.transform.GetComponent<TileContainerBase> ();
			if (!_neighborRightUp.isBookedByEye) {
				_neighborRightUp.isBookedByEye = true;
				// add to list.
				_neighbourList.Add (_neighborRightUp);	
			}
			
		}

	}

	/// <summary>
	/// init ray position.
	/// </summary>
	private void InitRayPosition ()
	{
		// Half the container width plus 0.05 starts the ray just past this cell's edge, so it
		// cannot hit the eye's own container. For width 1 the point is 0.55 to the right of
		// centre.
		Vector3 rightOffset = new Vector3 (_currentContainer.GetContainerSize ().x * 0.5f + 0.05f, 0, 0);
		_rightRayCastPoint = _transform.position + rightOffset;
		
		Vector3 leftOffset = new Vector3 (-_currentContainer.GetContainerSize ().x * 0.5f - 0.05f, 0, 0);
		_leftRayCastPoint = _transform.position + leftOffset;

		Vector3 upOffset = new Vector3 (0, _currentContainer.GetContainerSize ().y * 0.5f + 0.05f, 0);
		_upRayCastPoint = _transform.position + upOffset;

		Vector3 downOffset = new Vector3 (0, -_currentContainer.GetContainerSize ().y * 0.5f - 0.05f, 0);
		_downRayCastPoint = _transform.position + downOffset;

		// Diagonal points use both half extents plus 0.05, just outside the corner. For a 1 by 1
		// cell this is (-0.55, 0.55) from centre.
		Vector3 leftUpOffset = new Vector3 (-_currentContainer.GetContainerSize ().x * 0.5f - 0.05f,
		                                    _currentContainer.GetContainerSize ().y * 0.5f + 0.05f, 0);
		_leftUpRayCastPoint = _transform.position + leftUpOffset;

		Vector3 rightUpOffset = new Vector3 (_currentContainer.GetContainerSize ().x * 0.5f + 0.05f,
		                                     _currentContainer.GetContainerSize ().y * 0.5f + 0.05f, 0);
		_rightUpRayCastPoint = _transform.position + rightUpOffset;

		Vector3 leftDownOffset = new Vector3 (-_currentContainer.GetContainerSize ().x * 0.5f - 0.05f,
		                                      -_currentContainer.GetContainerSize ().y * 0.5f - 0.05f, 0);
		_leftDownRayCastPoint = _transform.position + leftDownOffset;

		Vector3 rightDownOffset = new Vector3 (_currentContainer.GetContainerSize ().x * 0.5f + 0.05f,
		                                       -_currentContainer.GetContainerSize ().y * 0.5f - 0.05f, 0);
		_rightDownRayCastPoint = _transform.position + rightDownOffset;

	}

	/// <summary>
	/// dress me.
	/// </summary>
	private void DressMe ()
	{
		// change blocker type.
		ownerBlocker.blockerSprite.SetSprite (BlockerTypeEnum.EvilEye.ToString ());
	}
	
	/// <summary>
	/// init durability.
	/// </summary>
	public override void InitDurability ()
	{
	}
	
	/// <summary>
	/// OnMoveFinishedEvent event handler.
	/// </summary>
	private void OnMoveFinishedEvent (int currentMoveCount)
	{

		Debug.Log ("=============== evil eye event triggered@@");
		// Guards against the same move being reported more than once. lastMoveCount is updated
		// only after CheckMove runs.
		if (lastMoveCount != currentMoveCount) {
			// check move number.
			CheckMove (currentMoveCount);
			lastMoveCount = currentMoveCount;
				}

	}
	
	/// <summary>
	/// check move.
	/// </summary>
	private void CheckMove (int move)
	{

		// Odd moves grey out and lock the neighbours, and even moves release them. For example,
		// move 3 freezes and move 4 unfreezes.
		int moveMod = move % 2;
		if (moveMod == 0) {
			// gray in.
			UnfreezeNeighbour ();
		} else {
			// gray out.
			FreezeNeighbour ();
		}
	}

	/// <summary>
	/// freeze neighbour.
	/// </summary>
	private void FreezeNeighbour ()
	{
		foreach (TileContainerBase neighbour in _neighbourList) {
			Tile t = neighbour.GetCurrentTile ();
			if (t != null) {
				// Only these tile types are greyed; any other tile on a neighbour is left alone.
				if (t.tileType == TileTypeEnum.Normal
				    || t.tileType == TileTypeEnum.MatchFive || t.tileType == TileTypeEnum.MatchT
				    || t.tileType == TileTypeEnum.SpecialHorizon || t.tileType == TileTypeEnum.SpecialVertical
				    || t.tileType == TileTypeEnum.Super) {
					// Every child renderer fades on its own. Renderer.material returns a
					// per-renderer instance, so other tiles sharing the material are not greyed.
					Renderer[] r = t.GetComponentsInChildren<Renderer> ();
					foreach (Renderer rr in r) {
						Material m = rr.material;
						if (m) {
							neighbour.isObstacle = true;
							t.isBlocked = true;
							_grayTileRoutine = new Task (GrayoutTileRoutine (m, 0.5f));
						}
					}
				}
			}
		}		
	}

	/// <summary>
	/// unfreeze neighbour.
	/// </summary>
	private void UnfreezeNeighbour ()
	{
		foreach (TileContainerBase neighbour in _neighbourList) {
			Tile t = neighbour.GetCurrentTile ();
			if (t != null) {
				if (t.tileType == TileTypeEnum.Normal
				    || t.tileType == TileTypeEnum.MatchFive || t.tileType == TileTypeEnum.MatchT
				    || t.tileType == TileTypeEnum.SpecialHorizon || t.tileType == TileTypeEnum.SpecialVertical
				    || t.tileType == TileTypeEnum.Super) {
					Renderer[] r = t.GetComponentsInChildren<Renderer> ();
					foreach (Renderer rr in r) {
						Material m = rr.material;
						if (m) {
							// The flags stay set during the fade back; GrayinTileRoutine clears
							// them only at the end.
							neighbour.isObstacle = true;
							t.isBlocked = true;
							_grayTileRoutine = new Task (GrayinTileRoutine (t, neighbour, m, 0.5f));
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// grayout tile routine.
	/// </summary>
	/// <returns>The tile routine.</returns>
	/// <param name="mat">Material.</param>
	/// <param name="factor">Duration factor.</param>
	private IEnumerator GrayoutTileRoutine (Material mat, float factor)
	{
		// factor is the fade duration in seconds. elapsedTime gains deltaTime / factor per frame,
		// so 0.5 reaches 1 after about half a second. Lerp clamps its input, so the last frame
		// writes exactly 1 even if elapsedTime overshoots.
		float elapsedTime = 0f;
		float percentage = 0f;
		while (elapsedTime <= 1f) {
			elapsedTime += Time.deltaTime / factor;
			percentage = Mathf.Lerp (0, 1, elapsedTime);
			// The property name must match the shader's, spelled as it stands.
			mat.SetFloat ("_Satuation", percentage);
			yield return null;
		}
	}

	private IEnumerator GrayinTileRoutine (Tile t, TileContainerBase c, Material mat, float factor)
	{
		float elapsedTime = 0f;
		float percentage = 0f;
		while (elapsedTime <= 1f) {
			elapsedTime += Time.deltaTime / factor;
			// Same timing as the grey-out, but running the value from 1 back down to 0.
			percentage = Mathf.Lerp (1, 0, elapsedTime);
			mat.SetFloat ("_Satuation", percentage);
			yield return null;
		}

		// After the fade the tile stays locked, checked once per frame, until the board is neither
		// dropping nor sliding.
		while (true) {
			if (TileGameManager.Instance.isDroping || TileGameManager.Instance.isSliding) {
				yield return null;
			} else {
				t.isBlocked = false;
				c.isObstacle = false;
				break;
			}
		}

	}
	
	/// <summary>
	/// tile hit.
	/// </summary>
	public override void Hit ()
	{
		
	}
	
	/// <summary>
	/// tile destroyed.
	/// </summary>
	public override void Destroy ()
	{
		// The move-finished handler stays registered until DestroyRoutine runs after this pause,
		// so a move that finishes meanwhile can still freeze or unfreeze the neighbours. The
		// collider is disabled at once, while recycling waits for the pause.
		_destroyPause = TileGameManager.Instance.configData.destroyPause;

		// mark current container is not a obstacle.
		ownerBlocker.currentContainer.isObstacle = false;

		// mark just destroied on current container.
		ownerBlocker.currentContainer.SetJustDestroiedMarkOn (4);
		
		// update ground container.
		ownerBlocker.currentContainer.UpdateGroundContainer ();
		// increase destroied tile count on current ground container's column.
		ownerBlocker.currentContainer.groundContainer.IncreaseDestroiedColumTileCount ();
		// increase destroied tile count on current ground container's column.
		ownerBlocker.currentContainer.groundContainer.AddDestroiedColumTileCount (ownerBlocker.currentContainer.destroiedColumTileCount);
		// remove this container from obstacle container list.
		TileGameManager.Instance.obstacleContainers.Remove (ownerBlocker.currentContainer);
		// turn off blocker collider.
		ownerBlocker.collider2D.enabled = false;
		// start destroy routine.
		_destroyRoutine = new Task (DestroyRoutine ());
	}

	/// <summary>
	/// destroy routine.
	/// </summary>
	/// <returns>The routine.</returns>
	private IEnumerator DestroyRoutine ()
	{
		// wait for some seconds.
		yield return new WaitForSeconds (_destroyPause);

		// unregister move finished event.
		TileGameManager.Instance.OnMoveFinishedEvent -= OnMoveFinishedEvent;

		// release the neighbours frozen after an odd move, and free them for another eye.
		if (lastMoveCount % 2 == 1) {
			UnfreezeNeighbour ();
		}
		foreach (TileContainerBase neighbour in _neighbourList) {
			neighbour.isBookedByEye = false;
		}

		// mark current container as unfilled.
		ownerBlocker.currentContainer.containerState = TileContainerStateEnum.Unfilled;
		
		// increase total tile destroied count.
		TileGameManager.totalTileDestroyCount++;
		
		// recycle blocker.
		ObjectPoolManager.Unspawn (ownerBlocker.gameObject);
		
	}
	
}
