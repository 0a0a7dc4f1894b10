/*
 * Clears twelve diagonal lines of board containers when two T-shaped specials are combined.
 * DoubleSpecialMerge awards the combo score and computes three ray origins: the tile's position,
 * and one tile height above and below it. DoubleSpecialMergeRoutine then raycasts from each origin
 * in the four diagonal directions and queues the Normal containers it hits. Twelve Unspawn
 * methods, one per queue, destroy their line one container at a time and set a matching boolean
 * flag when the line ends. A scheduled wait polls WaitDestroyToBeDone until all twelve flags are
 * set, then clears isDoubleSpecial and the tile's destroying flag 0.05 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Combination handler bound to one Tile at construction. Each call to DoubleSpecialMerge rebuilds
/// the twelve queues, resets the twelve flags, and starts twelve independent destroy chains that
/// run across later frames through ScheduledTaskManager callbacks.
/// </summary>
public class DoubleTCrossMatch : DoubleSpecialMatchBase {

	/// <summary>
	/// Ray origin for the M queues: the tile's own transform position. It is recomputed by
	/// InitCastPoints at the start of every merge, so it follows the tile if the tile has moved
	/// since construction.
	/// </summary>
	private Vector3 _currentPosition;
	/// <summary>
	/// Ray origin for the U queues, one tile height above _currentPosition, as set by
	/// InitCastPoints.
	/// </summary>
	private Vector3 _upCastPosition;
	/// <summary>
	/// Ray origin for the D queues, one tile height below _currentPosition, as set by
	/// InitCastPoints.
	/// </summary>
	private Vector3 _downCastPosition;
	/// <summary>
	/// Taken from the tile in the constructor. It supplies the four diagonal CastRay…All calls,
	/// each of which returns every hit along the ray rather than only the first.
	/// </summary>
	private RayCaster _rayCaster;

	/// <summary>
	/// The TileStateData given to DoubleSpecialMerge. It is kept here because the Unspawn chains
	/// continue in later frames and pass it to every ProcessDestroyByContainer call. By then the
	/// routine has set its score to matchNormal.
	/// </summary>
	private TileStateData _unspawnData;
	
	/// <summary>
	/// Completion flags, one per line. leftUpX pairs with _upLeftContainersX, rightUpX with
	/// _upRightContainersX, leftDownX with _downLeftContainersX and rightDownX with
	/// _downRightContainersX. A flag becomes true when its chain empties its queue or stops on a
	/// failed destroy. They are reset to false at the start of each merge, and WaitDestroyToBeDone
	/// needs all twelve to be true.
	/// </summary>
	private bool leftUpU = false;
	private bool leftUpM = false;
	private bool leftUpD = false;
	private bool rightUpU = false;
	private bool rightUpM = false;
	private bool rightUpD = false;
	private bool leftDownU = false;
	private bool leftDownM = false;
	private bool leftDownD = false;
	private bool rightDownU = false;
	private bool rightDownM = false;
	private bool rightDownD = false;
	
	/// <summary>
	/// One queue per line. The first part of the name gives the diagonal direction. The suffix
	/// gives the ray origin: U is _upCastPosition, M is _currentPosition and D is
	/// _downCastPosition. Each queue holds only Normal containers, in the order the ray returned
	/// them, with no duplicates within the same queue.
	/// </summary>
	private Queue<TileContainerBase> _upLeftContainersU = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _upLeftContainersM = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _upLeftContainersD = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _upRightContainersU = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _upRightContainersM = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _upRightContainersD = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downLeftContainersU = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downLeftContainersM = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downLeftContainersD = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downRightContainersU = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downRightContainersM = new Queue<TileContainerBase>();
	private Queue<TileContainerBase> _downRightContainersD = new Queue<TileContainerBase>();
	
	/// <summary>
	/// Kept in a field so ScheduledTaskManager.WaitUntil receives a delegate that keeps polling
	/// WaitDestroyToBeDone on this instance's flags.
	/// </summary>
	private UntilTaskPredicate _waitDestroyDele;
	
	/// <summary>
	/// Init runs before _currentContainer is read. _currentContainer is captured only here and is
	/// used as the position of the combo effect on every later merge.
	/// </summary>
	public DoubleTCrossMatch(Tile tile) 
	{
		_tile = tile;
		Init();
		_currentContainer = _tile.GetCurrentContainer();
		_rayCaster = _tile.GetRayCaster();
		effect = EffectLibrary.GetInstance();
	}
	
	/// <summary>
	/// Entry point for the combined T+T effect. The order matters. InitCastPoints must run before
	/// the routine casts from the three origins. The flags must be false before the chains start,
	/// because a flag left true from an earlier merge would let the wait finish at once.
	/// </summary>
	public override void DoubleSpecialMerge(TileStateData data) 
	{
		InitCastPoints();

		_unspawnData = data;

		// Assigned on every merge, so each merge hands WaitUntil a delegate bound to this
		// instance's WaitDestroyToBeDone.
		_waitDestroyDele = WaitDestroyToBeDone;
		
		// All twelve flags are left true when a previous merge finishes, so they are cleared here
		// before any chain can set them again.
		leftUpU = false;
		leftUpM = false;
		leftUpD = false;
		rightUpU = false;
		rightUpM = false;
		rightUpD = false;
		leftDownU = false;
		leftDownM = false;
		leftDownD = false;
		rightDownU = false;
		rightDownM = false;
		rightDownD = false;
		
		// The combo is counted and scored once per merge, whatever number of cells the lines later
		// clear. The per-cell score is applied separately through data.score in the routine.
		TileGameManager.Instance.IncreaseItemCount(ItemTypeEnum.MatchTwoT);
		int score = TileGameManager.Instance.GetComboScore(ConfigContext.Instance.configFiles.scorePoint.destroyTwoT);
		TileGameManager.Instance.IncreaseScoreCount(score);
		// Runs synchronously up to the point where the twelve chains are started. The rest of the
		// clearing happens in later frames.
		DoubleSpecialMergeRoutine(data);
	}
	
	/**
	 *  Search up-left, 3 columns
	 *  Search down-left, 3 columns
	 *  Search up-right, 3 columns
	 *  Search down-right, 3 columns
	 */
	private void DoubleSpecialMergeRoutine(TileStateData data) 
	{
		// Both flags stay true until every line has finished and a further 0.05 seconds have
		// passed; the completion callback at the end of this method resets them.
		TileGameManager.Instance.isDoubleSpecial = true;
		_tile.destroying = true;

		// Each queue is made anew before its cast (a line that stopped early left it null), so
		// containers left over from an earlier merge are never processed again.
		_upLeftContainersU = new Queue<TileContainerBase>();
		// The ray runs 30 units up-left from the upper origin and returns every collider on
		// _cLayerMask. Only Normal containers are kept, and the Contains check stops the same
		// container from being queued twice in this one line.
		RaycastHit2D[] hitInfosUpLeftU = _rayCaster.CastRayLeftUpAll(_upCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpLeftU)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upLeftContainersU.Contains(container))
			{
				// Every container queued here is passed to AddContainterToProcessList. The Unspawn
				// chain later passes it to RemoveContainerFromProcessList, or ClearLeftUpU removes
				// it from containersToBeProcessed if the line stops early.
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upLeftContainersU.Enqueue(container);
			}
		}

		// Middle up-left line, cast from the tile's own position.
		_upLeftContainersM = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosUpLeftM = _rayCaster.CastRayLeftUpAll(_currentPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpLeftM)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upLeftContainersM.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upLeftContainersM.Enqueue(container);
			}
		}

		// Lower up-left line. Duplicates are only checked within each queue, so a cell where two
		// lines cross can sit in two queues. With a tile size of 1, this up-left line from (0,-1)
		// and the down-left line from (0,1) both pass through (-1,0) relative to the tile.
		_upLeftContainersD = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosUpLeftD = _rayCaster.CastRayLeftUpAll(_downCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpLeftD)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upLeftContainersD.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upLeftContainersD.Enqueue(container);
			}
		}

		// The up-right lines repeat the same filtering with CastRayRightUpAll from the three
		// origins.
		_upRightContainersU = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosUpRightU = _rayCaster.CastRayRightUpAll(_upCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpRightU)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upRightContainersU.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upRightContainersU.Enqueue(container);
			}
		}
		
		// Middle up-right line from _currentPosition.
		_upRightContainersM = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosUpRightM = _rayCaster.CastRayRightUpAll(_currentPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpRightM)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upRightContainersM.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upRightContainersM.Enqueue(container);
			}
		}
		
		// Lower up-right line from _downCastPosition.
		_upRightContainersD = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosUpRightD = _rayCaster.CastRayRightUpAll(_downCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosUpRightD)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_upRightContainersD.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_upRightContainersD.Enqueue(container);
			}
		}

		// The down-left lines use CastRayLeftDownAll from the three origins, with the same
		// Normal-only and per-queue duplicate filtering.
		_downLeftContainersU = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownLeftU = _rayCaster.CastRayLeftDownAll(_upCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownLeftU)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downLeftContainersU.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downLeftContainersU.Enqueue(container);
			}
		}

		// Middle down-left line from _currentPosition.
		_downLeftContainersM = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownLeftM = _rayCaster.CastRayLeftDownAll(_currentPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownLeftM)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downLeftContainersM.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downLeftContainersM.Enqueue(container);
			}
		}
		
		// Lower down-left line from _downCastPosition.
		_downLeftContainersD = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownLeftD = _rayCaster.CastRayLeftDownAll(_downCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownLeftD)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downLeftContainersD.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downLeftContainersD.Enqueue(container);
			}
		}

		// The down-right lines use CastRayRightDownAll, completing the twelve queues before any
		// container is destroyed.
		_downRightContainersU = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownRightU = _rayCaster.CastRayRightDownAll(_upCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownRightU)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downRightContainersU.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downRightContainersU.Enqueue(container);
			}
		}
		
		// Middle down-right line from _currentPosition.
		_downRightContainersM = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownRightM = _rayCaster.CastRayRightDownAll(_currentPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownRightM)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downRightContainersM.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downRightContainersM.Enqueue(container);
			}
		}
		
		// Lower down-right line from _downCastPosition. After this cast, every container from all
		// twelve lines is already in the process list.
		_downRightContainersD = new Queue<TileContainerBase>();
		RaycastHit2D[] hitInfosDownRightD = _rayCaster.CastRayRightDownAll(_downCastPosition, 30f, _cLayerMask);
		foreach (RaycastHit2D hitInfo in hitInfosDownRightD)
		{
			TileContainerBase container = hitInfo.collider.GetComponent<TileContainerBase>();
			//如果是普通
			if (container.containerType == TileContainerTypeEnum.Normal && !_downRightContainersD.Contains(container))
			{
				AddContainterToProcessList(container);
				//存储column信息
				container.groundContainer.column.changed = true;
				_downRightContainersD.Enqueue(container);
			}
		}

		// Set after all casts and before any chain starts, so every ProcessDestroyByContainer call
		// in the chains receives data carrying the configured matchNormal score.
		data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
		// The effect plays once, at the container captured in the constructor, rather than once
		// per line.
		effect.PlaySpecialDoubleT(_currentContainer.GetPosition());
		
		//销毁
		UnspawnLeftUpU();
		// Each Unspawn call handles its first container synchronously, along with any skipped
		// containers that follow it. The rest continues in WaitForFrame(2) callbacks, so the
		// twelve lines advance side by side, each clearing about one destroyable cell every two
		// frames.
		UnspawnLeftUpM();
		UnspawnLeftUpD();
		UnspawnRightUpU();
		UnspawnRightUpM();
		UnspawnRightUpD();
		UnspawnLeftDownU();
		UnspawnLeftDownM();
		UnspawnLeftDownD();
		UnspawnRightDownU();
		UnspawnRightDownM();
		UnspawnRightDownD();
		// WaitUntil polls _waitDestroyDele until every flag is true. A further 0.05 second delay
		// passes before the board state is released.
		ScheduledTaskManager.main.WaitUntil(_waitDestroyDele)
		                        .Then(()=>{
			ScheduledTaskManager.main.WaitFor(0.05f)
			                        .Then(()=>{
				// Clearing these two flags is the only unlock step. It is reached only if every
				// chain sets its flag.
				TileGameManager.Instance.isDoubleSpecial = false;
				_tile.destroying = false;
			});
		});
	}
	
	//UpLeftU
	private void UnspawnLeftUpU()
	{
		// Processes one container from _upLeftContainersU, then calls itself again, immediately
		// for a skipped container or two frames later after a successful destroy. Example queue
		// [A: empty with no blockers, B: normal tile, C: item tile]. A is skipped at once. B is
		// destroyed and, two frames later, removed from the process list. C is skipped at once.
		// The empty queue then sets leftUpU.
		if (_upLeftContainersU.Count > 0)
		{
			TileContainerBase container = _upLeftContainersU.Dequeue();
			// A container can hold either a tile or blockers. The null branch decides whether
			// there is still anything to destroy in this cell.
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				// A cell with no tile and no blockers has nothing to destroy. It leaves the
				// process list and the chain moves on in the same frame.
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftUpU();
				} 
				else 
				{

					// The cell holds blockers only, so destruction goes through
					// ProcessDestroyByContainer. On success the container stays in the process
					// list until the two-frame wait ends, then the next cell is handled.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftUpU();
						});
					} else {
						// A failed destroy ends the line. ClearLeftUpU must run while the queue
						// still holds the unprocessed containers, because it removes those from
						// containersToBeProcessed. The queue is then emptied and released, and
						// leftUpU is set so the final wait is not blocked.
						RemoveContainerFromProcessList(container);
						ClearLeftUpU();
						_upLeftContainersU.Clear();
						_upLeftContainersU = null;
						leftUpU = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				// Item tiles, and tiles already in their destroy or slide state, are skipped
				// without calling ProcessDestroyByContainer, so a cell already being cleared by
				// another effect is not destroyed twice.
				RemoveContainerFromProcessList(container);
				UnspawnLeftUpU();
			}
			else 
			{
				// Ordinary tile: the same destroy, two-frame wait and early-stop handling as the
				// blocker branch above.
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftUpU();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftUpU();
					_upLeftContainersU.Clear();
					_upLeftContainersU = null;
					leftUpU = true;
				}
			}
		}
		else 
		{
			// An empty queue marks the line as finished. This covers both a ray that hit no Normal
			// containers and the normal end of the chain.
			leftUpU = true;
		}
	}
	//UpLeftM
	private void UnspawnLeftUpM()
	{
		// Same steps as UnspawnLeftUpU, applied to the up-left line through the tile's own
		// position. It uses _upLeftContainersM, ClearLeftUpM and leftUpM.
		if (_upLeftContainersM.Count > 0)
		{
			TileContainerBase container = _upLeftContainersM.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftUpM();
				} 
				else 
				{

					// Blocker-only cell: continue after two frames on success, otherwise stop this
					// line.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftUpM();
						});
					} else {
						// Early stop: the remaining M containers leave containersToBeProcessed
						// before the queue is emptied.
						RemoveContainerFromProcessList(container);
						ClearLeftUpM();
						_upLeftContainersM.Clear();
						_upLeftContainersM = null;
						leftUpM = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				// Skipped cells recurse in the same frame, so a long run of them is handled within
				// a single call.
				RemoveContainerFromProcessList(container);
				UnspawnLeftUpM();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftUpM();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftUpM();
					_upLeftContainersM.Clear();
					_upLeftContainersM = null;
					leftUpM = true;
				}
			}
		}
		else 
		{
			// Finishing this middle line sets leftUpM; the other eleven lines may still be
			// running.
			leftUpM = true;
		}
	}
	//UpLeftD
	private void UnspawnLeftUpD()
	{
		// Same steps as UnspawnLeftUpU for the lower up-left line. It uses _upLeftContainersD,
		// ClearLeftUpD and leftUpD.
		if (_upLeftContainersD.Count > 0)
		{
			TileContainerBase container = _upLeftContainersD.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftUpD();
				} 
				else 
				{

					// RemoveContainerFromProcessList is deferred into the callback, so the
					// container stays registered while its destruction plays out.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftUpD();
						});
					} else {
						// ClearLeftUpD must run before Clear, or the remaining containers would
						// stay in containersToBeProcessed.
						RemoveContainerFromProcessList(container);
						ClearLeftUpD();
						_upLeftContainersD.Clear();
						_upLeftContainersD = null;
						leftUpD = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnLeftUpD();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftUpD();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftUpD();
					_upLeftContainersD.Clear();
					_upLeftContainersD = null;
					leftUpD = true;
				}
			}
		}
		else 
		{
			// Marks the lower up-left line as finished.
			leftUpD = true;
		}
	}
	//UpRightU
	private void UnspawnRightUpU()
	{
		// Same steps as UnspawnLeftUpU for the upper up-right line. It uses _upRightContainersU,
		// ClearRightUpU and rightUpU.
		if (_upRightContainersU.Count > 0)
		{
			TileContainerBase container = _upRightContainersU.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightUpU();
				} 
				else 
				{

					// A successful blocker destroy delays the next step by two frames.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightUpU();
						});
					} else {
						// A failed destroy releases the rest of this line and sets rightUpU at
						// once.
						RemoveContainerFromProcessList(container);
						ClearRightUpU();
						_upRightContainersU.Clear();
						_upRightContainersU = null;
						rightUpU = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightUpU();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightUpU();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightUpU();
					_upRightContainersU.Clear();
					_upRightContainersU = null;
					rightUpU = true;
				}
			}
		}
		else 
		{
			// Marks the upper up-right line as finished.
			rightUpU = true;
		}
	}
	//UpRightM
	private void UnspawnRightUpM()
	{
		// Same steps as UnspawnLeftUpU for the up-right line through the tile's position. It uses
		// _upRightContainersM, ClearRightUpM and rightUpM.
		if (_upRightContainersM.Count > 0)
		{
			TileContainerBase container = _upRightContainersM.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightUpM();
				} 
				else 
				{

					// Blocker-only cell: destroyed through ProcessDestroyByContainer with the
					// shared _unspawnData.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightUpM();
						});
					} else {
						// Early stop for the middle up-right line.
						RemoveContainerFromProcessList(container);
						ClearRightUpM();
						_upRightContainersM.Clear();
						_upRightContainersM = null;
						rightUpM = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightUpM();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightUpM();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightUpM();
					_upRightContainersM.Clear();
					_upRightContainersM = null;
					rightUpM = true;
				}
			}
		}
		else 
		{
			// Marks the middle up-right line as finished.
			rightUpM = true;
		}
	}
	//UpRightD
	private void UnspawnRightUpD()
	{
		// Same steps as UnspawnLeftUpU for the lower up-right line. It uses _upRightContainersD,
		// ClearRightUpD and rightUpD.
		if (_upRightContainersD.Count > 0)
		{
			TileContainerBase container = _upRightContainersD.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightUpD();
				} 
				else 
				{

					// On success the chain resumes from a WaitForFrame(2) callback rather than
					// recursing directly.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightUpD();
						});
					} else {
						// Early stop for the lower up-right line.
						RemoveContainerFromProcessList(container);
						ClearRightUpD();
						_upRightContainersD.Clear();
						_upRightContainersD = null;
						rightUpD = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightUpD();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightUpD();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightUpD();
					_upRightContainersD.Clear();
					_upRightContainersD = null;
					rightUpD = true;
				}
			}
		}
		else 
		{
			// Marks the lower up-right line as finished.
			rightUpD = true;
		}
	}
	//DownLeftU
	private void UnspawnLeftDownU()
	{
		// Same steps as UnspawnLeftUpU for the upper down-left line. It uses _downLeftContainersU,
		// ClearLeftDownU and leftDownU.
		if (_downLeftContainersU.Count > 0)
		{
			TileContainerBase container = _downLeftContainersU.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftDownU();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftDownU();
						});
					} else {
						// Early stop for the upper down-left line.
						RemoveContainerFromProcessList(container);
						ClearLeftDownU();
						_downLeftContainersU.Clear();
						_downLeftContainersU = null;
						leftDownU = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnLeftDownU();
			}
			else {
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftDownU();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftDownU();
					_downLeftContainersU.Clear();
					_downLeftContainersU = null;
					leftDownU = true;
				}
			}
		}
		else 
		{
			// Marks the upper down-left line as finished.
			leftDownU = true;
		}
	}
	//DownLeftM
	private void UnspawnLeftDownM()
	{
		// Same steps as UnspawnLeftUpU for the down-left line through the tile's position. It uses
		// _downLeftContainersM, ClearLeftDownM and leftDownM.
		if (_downLeftContainersM.Count > 0)
		{
			TileContainerBase container = _downLeftContainersM.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftDownM();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftDownM();
						});
					} else {
						// Early stop for the middle down-left line.
						RemoveContainerFromProcessList(container);
						ClearLeftDownM();
						_downLeftContainersM.Clear();
						_downLeftContainersM = null;
						leftDownM = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnLeftDownM();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftDownM();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftDownM();
					_downLeftContainersM.Clear();
					_downLeftContainersM = null;
					leftDownM = true;
				}
			}
		}
		else 
		{
			// Marks the middle down-left line as finished.
			leftDownM = true;
		}
	}
	//DownLeftD
	private void UnspawnLeftDownD()
	{
		// Same steps as UnspawnLeftUpU for the lower down-left line. It uses _downLeftContainersD,
		// ClearLeftDownD and leftDownD.
		if (_downLeftContainersD.Count > 0)
		{
			TileContainerBase container = _downLeftContainersD.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnLeftDownD();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnLeftDownD();
						});
					} else {
						// Early stop for the lower down-left line.
						RemoveContainerFromProcessList(container);
						ClearLeftDownD();
						_downLeftContainersD.Clear();
						_downLeftContainersD = null;
						leftDownD = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnLeftDownD();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnLeftDownD();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearLeftDownD();
					_downLeftContainersD.Clear();
					_downLeftContainersD = null;
					leftDownD = true;
				}
			}
		}
		else 
		{
			// Marks the lower down-left line as finished.
			leftDownD = true;
		}
	}
	//DownRightU
	private void UnspawnRightDownU()
	{
		// Same steps as UnspawnLeftUpU for the upper down-right line. It uses
		// _downRightContainersU, ClearRightDownU and rightDownU.
		if (_downRightContainersU.Count > 0)
		{
			TileContainerBase container = _downRightContainersU.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightDownU();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightDownU();
						});
					} else {
						// Early stop for the upper down-right line.
						RemoveContainerFromProcessList(container);
						ClearRightDownU();
						_downRightContainersU.Clear();
						_downRightContainersU = null;
						rightDownU = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightDownU();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightDownU();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightDownU();
					_downRightContainersU.Clear();
					_downRightContainersU = null;
					rightDownU = true;
				}
			}
		}
		else 
		{
			// Marks the upper down-right line as finished.
			rightDownU = true;
		}
	}
	//DownRightM
	private void UnspawnRightDownM()
	{
		// Same steps as UnspawnLeftUpU for the down-right line through the tile's position. It
		// uses _downRightContainersM, ClearRightDownM and rightDownM.
		if (_downRightContainersM.Count > 0)
		{
			TileContainerBase container = _downRightContainersM.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightDownM();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightDownM();
						});
					} else {
						// Early stop for the middle down-right line.
						RemoveContainerFromProcessList(container);
						ClearRightDownM();
						_downRightContainersM.Clear();
						_downRightContainersM = null;
						rightDownM = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightDownM();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightDownM();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightDownM();
					_downRightContainersM.Clear();
					_downRightContainersM = null;
					rightDownM = true;
				}
			}
		}
		else 
		{
			// Marks the middle down-right line as finished.
			rightDownM = true;
		}
	}
	//DownRightD
	private void UnspawnRightDownD()
	{
		// Same steps as UnspawnLeftUpU for the lower down-right line, the last of the twelve
		// started. It uses _downRightContainersD, ClearRightDownD and rightDownD.
		if (_downRightContainersD.Count > 0)
		{
			TileContainerBase container = _downRightContainersD.Dequeue();
			Tile tile = container.GetCurrentTile();
			if (tile == null) 
			{
				var blockers = container.GetCurrentBlockers();
				if (blockers == null || blockers.Count <= 0) 
				{
					RemoveContainerFromProcessList(container);
					UnspawnRightDownD();
				} 
				else 
				{

					// Blocker-only cell, with the same two-frame continuation.
					if (ProcessDestroyByContainer (container, _unspawnData)) {
						ScheduledTaskManager.main.WaitForFrame(2)
						                         .Then(()=>{
							RemoveContainerFromProcessList(container);
							UnspawnRightDownD();
						});
					} else {
						// Early stop for the lower down-right line.
						RemoveContainerFromProcessList(container);
						ClearRightDownD();
						_downRightContainersD.Clear();
						_downRightContainersD = null;
						rightDownD = true;
					}
				}
			}
			else if (tile.tileType == TileTypeEnum.Item || tile.currentTile.TestDestroyState() || tile.currentTile.TestSlideState()) 
			{
				RemoveContainerFromProcessList(container);
				UnspawnRightDownD();
			}
			else 
			{
				if (ProcessDestroyByContainer (container, _unspawnData)) {
					ScheduledTaskManager.main.WaitForFrame(2)
					                         .Then(()=>{
						RemoveContainerFromProcessList(container);
						UnspawnRightDownD();
					});
				} else {
					RemoveContainerFromProcessList(container);
					ClearRightDownD();
					_downRightContainersD.Clear();
					_downRightContainersD = null;
					rightDownD = true;
				}
			}
		}
		else 
		{
			// Marks the lower down-right line as finished.
			rightDownD = true;
		}
	}
	
	private void ClearLeftUpU() 
	{
		// Called only after a failed destroy, when the queue holds just the containers not yet
		// dequeued. It enumerates them without dequeuing, and the Contains check skips any that
		// are no longer in containersToBeProcessed. An empty queue does nothing.
		if (_upLeftContainersU.Count > 0)
		{
			foreach (var container in _upLeftContainersU)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearLeftUpM() 
	{
		// Same removal for the containers left in _upLeftContainersM.
		if (_upLeftContainersM.Count > 0)
		{
			foreach (var container in _upLeftContainersM)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearLeftUpD() 
	{
		// Same removal for the containers left in _upLeftContainersD.
		if (_upLeftContainersD.Count > 0)
		{
			foreach (var container in _upLeftContainersD)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightUpU() 
	{
		// Same removal for the containers left in _upRightContainersU.
		if (_upRightContainersU.Count > 0)
		{
			foreach (var container in _upRightContainersU)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightUpM() 
	{
		// Same removal for the containers left in _upRightContainersM.
		if (_upRightContainersM.Count > 0)
		{
			foreach (var container in _upRightContainersM)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightUpD() 
	{
		// Same removal for the containers left in _upRightContainersD.
		if (_upRightContainersD.Count > 0)
		{
			foreach (var container in _upRightContainersD)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearLeftDownU() 
	{
		// Same removal for the containers left in _downLeftContainersU.
		if (_downLeftContainersU.Count > 0)
		{
			foreach (var container in _downLeftContainersU)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearLeftDownM() 
	{
		// Same removal for the containers left in _downLeftContainersM.
		if (_downLeftContainersM.Count > 0)
		{
			foreach (var container in _downLeftContainersM)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearLeftDownD() 
	{
		// Same removal for the containers left in _downLeftContainersD.
		if (_downLeftContainersD.Count > 0)
		{
			foreach (var container in _downLeftContainersD)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightDownU() 
	{
		// Same removal for the containers left in _downRightContainersU.
		if (_downRightContainersU.Count > 0)
		{
			foreach (var container in _downRightContainersU)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightDownM() 
	{
		// Same removal for the containers left in _downRightContainersM.
		if (_downRightContainersM.Count > 0)
		{
			foreach (var container in _downRightContainersM)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private void ClearRightDownD() 
	{
		// Same removal for the containers left in _downRightContainersD.
		if (_downRightContainersD.Count > 0)
		{
			foreach (var container in _downRightContainersD)
			{
				if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(container))
				{
					TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(container);
				}
			}
		}
	}
	
	private bool WaitDestroyToBeDone(float elapse)
	{
		// The bitwise & evaluates all twelve flags. The result is the same as with &&: true only
		// when every line has finished.
		if (leftUpU & leftUpM & leftUpD & rightUpU & rightUpM & rightUpD & leftDownU & leftDownM & leftDownD & rightDownU & rightDownM & rightDownD)
		{
			return true;
		}
		return false;
	}

	private void InitCastPoints()
	{
		// Example: a tile at (2,3,0) with a tile size of (1,1) gives a current origin of (2,3,0),
		// an upper origin of (2,4,0) and a lower origin of (2,2,0). Only the y component of the
		// tile size is used.
		_currentPosition = _tile.GetTransform().position;
		var topOffset = new Vector3(0, _tile.GetTileSize().y);
		var downOffset = new Vector3(0, -_tile.GetTileSize().y);
		_upCastPosition = _currentPosition + topOffset;
		_downCastPosition = _currentPosition + downOffset;
	}
	
}
