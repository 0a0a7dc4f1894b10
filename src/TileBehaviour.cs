/*
 * Runs one board tile by keeping a set of per-type tile components and forwarding element, item
 * and every state change to whichever one is current. SetTile picks the component for a tile type,
 * pushes the element into it, refreshes it and usually sends it to the stationary state. The
 * horizontal, vertical, T and X blasts find the tile's container by a forward raycast, queue
 * nearby Normal containers and register them in the shared tileMerge.containersToBeProcessed list;
 * the directional blasts then destroy them one step at a time with two-frame gaps, while the T
 * blast hits its eight neighbours in one pass. The destroying flag and per-direction done booleans
 * are shared with ScheduledTaskManager predicates, which clear destroying a few frames after the
 * chains report done. Update applies a deferred initial spawn and paces the colour-wide Five blast
 * one tile at a time, while the editor methods write fields and tk2d sprites directly without the
 * state components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//it's like a factory, has multi state set, can switch state any time

public class TileBehaviour: MonoBehaviour
{
    #region Any State
    /// <summary>
    /// SetTileRoutine reads currentState from this machine for the special, item and obstacle
    /// types, so it must be assigned before SetTile runs for those types.
    /// </summary>
    public TileStateMachine stateMachine;
    #endregion
    #region Move State
    public MoveDirectionEnum moveDirection;
    #endregion
    #region Drop State
	#endregion
    #region Destroy State
    #endregion
    #region Stationary State
    /// <summary>
    /// InitAwake replaces this with a fresh result whose matchType is NoMatch.
    /// </summary>
    public TileMatchResult matchResult;
    public int extraScore;
    public bool isCaged;
    public bool isBookedForSlide;
    /// <summary>
    /// Backing field of speciallyDestroied. ProcessDestroyByContainer raises that flag on tiles hit
    /// by a blast when they are neither newly spawned nor part of the current match.
    /// </summary>
    public bool _speciallyDestroied;
    /// <summary>
    /// When true, UnspawnX reaches only the first two containers of each diagonal list instead of
    /// the whole list.
    /// </summary>
    public bool convertedByFive;

    public bool onSpot;
	#endregion
    #region Switch State
    public bool inItemReciever;
    /// <summary>
    /// Raised at the start of each Unspawn blast on this tile and cleared by a scheduled task. That
    /// task runs 3 frames after both horizontal or both vertical chains finish, 5 frames after the
    /// T pass or after all four X chains, and 20 frames after the Five queue empties.
    /// </summary>
    public bool destroying;
    public TileElementEnum previousElement;
    #endregion

    public DoubleSpecialEnum doubleSpecialType;
    public bool markedToDrop;

    /// <summary>
    /// UnspawnFive sets this on every tile it picks, before that tile is destroyed.
    /// </summary>
    public bool destroiedByFive;
    public bool isDestroiedByHammer;

    public bool verticalMatchChecked;
    /// <summary>
    /// A newly spawned tile is never destroyed by Destruct or picked by UnspawnFive. SetTileRoutine
    /// skips the stationary switch for it on several types, and ProcessDestroyByContainer does not
    /// flag it as specially destroyed.
    /// </summary>
    public bool newlySpawned;
    /// <summary>
    /// Newly converted tiles are skipped by UnspawnFive and, except for spider webs, by ProcessHit
    /// and ProcessDestroyByContainer.
    /// </summary>
    public bool newlyConverted;
    /// <summary>
    /// Destruct and DestructSpecials do nothing to a blocked tile. ProcessHit and
    /// ProcessDestroyByContainer treat its container as tileless and act on the container's
    /// blockers instead.
    /// </summary>
    public bool isBlocked;

    

    /// <summary>
    /// Shared backing field of isBookedForConvert; ProcessDestroyByContainer leaves a tile alone
    /// while it is true.
    /// </summary>
    public bool _isBookedForMatch;
    public bool speciallyDestroied
    {
        get
        {
            return _speciallyDestroied;
        }
        set
        {
            this._speciallyDestroied = value;
        }
    }

    public bool _convertedByItem;

    public bool convertedByItem
    {
        get
        {
            return _convertedByItem;
        }
        set
        {
            _convertedByItem = value;
        }
    }
    /// <summary>
    /// Has no field of its own: it reads and writes _isBookedForMatch, so both names always hold
    /// the same value.
    /// </summary>
    public bool isBookedForConvert
    {
        get
        {
            return _isBookedForMatch;
        }
        set
        {
            _isBookedForMatch = value;
        }
    }

    public bool isEvaluating;
    public bool manuallyMerged;

    /// <summary>
    /// The per-type component chosen by SetTileRoutine. Element, item and every Go*State call are
    /// forwarded to it, so it must be set before any of those are used.
    /// </summary>
    protected TileBase _currentTile;
    public TileBase currentTile
    {
        get
        {
            return _currentTile;
        }
    }

    /// <summary>
    /// Read through GetTileSize by every ray helper to scale its probe offsets.
    /// </summary>
    protected Vector2 _tileSize;
    public Vector2 tileSize
    {
        get
        {
            return _tileSize;
        } 
    }

    [SerializeField]
    protected int _durability;
    public int durability
    {
        get
        {
            return _durability;
        }
        set
        {
            _durability = value;
        }
    }

    [SerializeField]
    protected TileTypeEnum _tileType = TileTypeEnum.Normal;
    /// <summary>
    /// The setter acts only on a real change. Assigning the value already held does nothing, while
    /// a new value runs SetTile with isInit false, which swaps the component and may send it to
    /// stationary.
    /// </summary>
    public TileTypeEnum tileType
    {
        get
        {
            return this._tileType;
        }
        set
        {
            if (_tileType != value)
            {
                this._tileType = value;
                SetTileType(_tileType);
            }
        }
    }

    [SerializeField]
    protected TileElementEnum _tileElementType;
    /// <summary>
    /// Unlike tileType, this setter always forwards the value to the current component's
    /// tileElemntType, even when it is unchanged.
    /// </summary>
    public TileElementEnum tileElementType
    {

    
        get
        {                   
            return this._tileElementType;
        }
        set
        {          

            this._tileElementType = value;
            SetElementType(_tileElementType);
        }
    }

    [SerializeField]
    protected ItemTypeEnum _itemType;
    /// <summary>
    /// Every assignment is forwarded to the current component's itemTypeBase; SetItemTypeSimple
    /// changes only the field.
    /// </summary>
    public ItemTypeEnum itemType
    {
        get
        {
            return this._itemType;
        }
        set
        {

            this._itemType = value;
            SetItemType(value);
        }
    }

    /// <summary>
    /// One component per tile type; SetTileRoutine points _currentTile at one of them, with Super
    /// and MatchFive sharing _tileFiveSpecial.
    /// </summary>
    protected TileNormal _tileNormal;
    protected TileSpawner _tileSpawner;
    protected TileSpider _tileSpider;
    protected TileVerticalSpecial _tileVerticalSpecial;
    protected TileHorizontalSpecial _tileHorizontalSpecial;
    protected TileFiveSpecial _tileFiveSpecial;
    protected TileBlockerColorStar _tileBlockerColorStar;
    protected TileBlockerQuickSand _tileBlockerQuickSand;
    protected TileT _tileT;
    protected TileItem _tileItem;
    protected TileBlockerDoubleObstacle _tileDoubleObstacle;
    protected TileDiscolourTile _tileDiscolourTile;

    protected TileTimeBonus _tileTimeBonus;
    protected TileTimeBomb _tileTimeBomb;

    protected Transform _transform;

    protected TileContainerBase _currentContainer;
    /// <summary>
    /// A cached container. The Unspawn methods and OnNeighbourDestroied refresh it by raycast
    /// before use, and the Leftover helpers and the Five kill step read it afterwards, so those
    /// rely on the value the last Unspawn stored.
    /// </summary>
    public TileContainerBase currentContainer
    {
        get
        {
            return _currentContainer;
        }
        set
        {
            _currentContainer = value;
        }
    }  

    protected RayCaster _rayCaster;
    public RayCaster rayCaster
    {
        get
        {
            return _rayCaster;
        }
    }

    /// <summary>
    /// Corner probe points for diagonal rays, filled by UpdateSlideRayPosition.
    /// </summary>
    protected Vector3 _leftDownRayCastPoint;
    protected Vector3 _rightDownRayCastPoint;
    protected Vector3 _leftUpRayCastPoint;
    protected Vector3 _rightUpRayCastPoint;

    /// <summary>
    /// Edge probe points just outside each side, filled by UpdateRayPosition.
    /// </summary>
    protected Vector3 _rightRayCastPoint;
    protected Vector3 _leftRayCastPoint;
    protected Vector3 _upRayCastPoint;
    protected Vector3 _downRayCastPoint;

    /// <summary>
    /// Probe points one and two tiles away, filled by UpdatePotentialRayPosition.
    /// </summary>
    protected Vector3 _upLeftCastPoint;
    protected Vector3 _upCenterCastPoint;
    protected Vector3 _upRightCastPoint;
    protected Vector3 _downLeftCastPoint;
    protected Vector3 _downCenterCastPoint;
    protected Vector3 _downRightCastPoint;
    protected Vector3 _leftCenterCastPoint;
    protected Vector3 _rightCenterCastPoint;

    /// <summary>
    /// _cLayerMask is the container layer used by GetCurrentContainer and by the eight rays of
    /// UnspawnTileL.
    /// </summary>
    protected int _cLayerMask;
    protected int _tLayerMask;

    protected Task _unspawnFiveRoutine;
    protected Task _unspawnDramaticFiveRoutine;

    protected EffectLibrary effect;
	

	/// <summary>
	/// Binds the four done-predicates into delegate fields once, so every blast hands WaitUntil a
	/// delegate that already exists; the Unspawn methods therefore depend on this having run. It
	/// also caches the transform used by all position and ray helpers, the child RayCaster and the
	/// EffectLibrary instance.
	/// </summary>
	protected virtual void InitAwake()
	{
		this._transform = this.transform;
        _unspawnHorizontalDoneDele = UnspawnHorizontalDoneInspector;
        _unspawnVerticleDoneDele = UnspawnVerticleDoneInspector;
        _unspawnXDoneDele = UnspawnXDoneInspector;
        _unspawnFiveDoneDele = UnspawnFiveDoneInspector;

        matchResult = new TileMatchResult();       
        matchResult.matchType = TileMatchType.NoMatch;

        // GetComponentInChildren also searches this GameObject itself, so a RayCaster on the tile
        // root is found as well.
        _rayCaster = _transform.GetComponentInChildren<RayCaster>();

        effect = EffectLibrary.GetInstance();
	}

	public Vector2 GetTileSize()
	{
		return _tileSize;
	}

	public Transform GetTransform()
	{
		return _transform;
	}

	public Vector3 GetPosition()
	{
		return _transform.position;
	}

	/// <summary>
	/// Casts forward on the container layer and returns the TileContainerBase on the hit collider.
	/// The result is null when nothing is hit or the hit object lacks that component, and
	/// _currentContainer is left unchanged.
	/// </summary>
	public TileContainerBase GetCurrentContainer()
	{
        TileContainerBase container = null;
            RaycastHit2D hitInfo = _rayCaster.CastRayForward(_cLayerMask);
            if (hitInfo.collider)
			{
                container = hitInfo.collider.GetComponent<TileContainerBase>();
			}
        return container;
            
	}

	public RayCaster GetRayCaster()
	{
		return _rayCaster;
	}

	/// <summary>
	/// Rebuilds the tile with the stored element and isInit false, so special types refresh their
	/// visuals.
	/// </summary>
	protected void SetTileType(TileTypeEnum tileType)
	{
		SetTile(tileType, _tileElementType, false);
	}

    /// <summary>
    /// Writes only to the current component, not to _tileElementType; the tileElementType setter
    /// stores the field first and then calls this.
    /// </summary>
    public void SetElementType(TileElementEnum tileElementType)
    {
        this._currentTile.tileElemntType = tileElementType;
    }

    protected void SetItemType(ItemTypeEnum itemType)
    {
        this._currentTile.itemTypeBase = itemType;
    }
    //make no damage to item state
    public void SetItemTypeSimple(ItemTypeEnum itemType)
    {
        // The current component's itemTypeBase keeps its old value until itemType is next assigned
        // through the property.
        this._itemType = itemType;
    }

	

    /// <summary>
    /// Runs the type switch synchronously. With isInit true the special types skip their component
    /// Update during the initial layout.
    /// </summary>
    public void SetTile(TileTypeEnum type, TileElementEnum elementType, bool isInit)
    {
        SetTileRoutine(type, elementType, isInit);
    }
	

	private void SetTileRoutine(TileTypeEnum type, TileElementEnum elementType, bool isInit)
	{
		// Each case first points _currentTile at the matching component, so a later test of
		// currentTile.dropState already refers to the new component, not the old one.
		switch (type)
		{
			case TileTypeEnum.Normal:
                // A newly spawned Normal tile keeps whatever state it is in instead of being
                // forced to stationary.
                _currentTile = _tileNormal;
                _currentTile.tileElemntType = _tileElementType;
                _currentTile.Update();
                if(!newlySpawned)
				    GoStationaryState();
				break;
			case TileTypeEnum.Spawner:
                // Spawner and ColorStar tiles are switched to stationary with no condition.
                _currentTile = _tileSpawner;
                _currentTile.tileElemntType = _tileElementType;
                _currentTile.Update();
			    GoStationaryState();
                break;
            case TileTypeEnum.SpiderWeb:
                _currentTile = _tileSpider;
                //force the sprite to be correct                
                _currentTile.tileElemntType = _tileElementType;

                _currentTile.Update();
                // An inactive web or quicksand tile only gets its visuals refreshed; the
                // stationary switch needs the GameObject to be active.
                if (this.gameObject.activeSelf)
                    GoStationaryState();
                break;
            case TileTypeEnum.ColorStar:
                _currentTile = _tileBlockerColorStar;
                _currentTile.tileElemntType = _tileElementType;
                _currentTile.Update();
                GoStationaryState();
                break;
            case TileTypeEnum.QuickSand:
                _currentTile = _tileBlockerQuickSand;
                _currentTile.tileElemntType = _tileElementType;
                _currentTile.Update();
                if(this.gameObject.activeSelf)
                    GoStationaryState();
                break;
            case TileTypeEnum.Super:
                // Super shares the five-special component with MatchFive but keeps
                // _tileElementType and pushes no element into the component.
                _currentTile = _tileFiveSpecial;
                if (!isInit)
                    _currentTile.Update();
                if (!newlySpawned)
                    GoStationaryState();
                break;
            case TileTypeEnum.MatchFive:
                _currentTile = _tileFiveSpecial;
                if(!isInit)
                {
                    // Outside initialisation a MatchFive tile has no element: the field is set to
                    // None before the component refreshes, so later reads of tileElementType
                    // return None.
                    _tileElementType = TileElementEnum.None;
                    _currentTile.Update();
                }
                // The stationary switch is skipped for a newly spawned tile and for one whose
                // machine is in the component's drop state, so a tile in its drop is not pulled
                // out of it.
                if (!newlySpawned && stateMachine.currentState!=currentTile.dropState)
				    GoStationaryState();
                break;
            case TileTypeEnum.MatchT:
                _currentTile = _tileT;
                // With isInit true neither the element nor the refresh reaches the component,
                // which stays as it was.
                if (!isInit)
                {
                    _currentTile.tileElemntType = _tileElementType;
                    _currentTile.Update();
                }

                if (!newlySpawned && stateMachine.currentState != currentTile.dropState)
				    GoStationaryState();
                break;
            case TileTypeEnum.SpecialHorizon:
                _currentTile = _tileHorizontalSpecial;
                if (!isInit)
                {
                    _currentTile.tileElemntType = _tileElementType;
                    _currentTile.Update();
                }
                if (!newlySpawned && stateMachine.currentState != currentTile.dropState)
				    GoStationaryState();
                break;
            case TileTypeEnum.SpecialVertical:
                _currentTile = _tileVerticalSpecial;
                if (!isInit)
                {
                    _currentTile.tileElemntType = _tileElementType;
                    _currentTile.Update();
                }
                if (!newlySpawned && stateMachine.currentState != currentTile.dropState)
				    GoStationaryState();
                break;
            case TileTypeEnum.Item:
                // Items use Refresh instead of Update and get no element pushed. Like the obstacle
                // and time types below, they are guarded only by the drop-state test, not by
                // newlySpawned.
                _currentTile = _tileItem;
                _currentTile.Refresh();
                if (stateMachine.currentState != currentTile.dropState)
				    GoStationaryState();
                break;
           
            case TileTypeEnum.DoubleObstacle:
                _currentTile = _tileDoubleObstacle;

                _currentTile.Update();
                _currentTile.tileElemntType = _tileElementType;
                if (stateMachine.currentState != currentTile.dropState)
                    GoStationaryState();
                break;
            case TileTypeEnum.DiscolourTile:
                // The discolour component gets both Update and Refresh before the element is
                // pushed.
                _currentTile = _tileDiscolourTile;
                _currentTile.Update();
                _currentTile.Refresh();
                _currentTile.tileElemntType = _tileElementType;
                if (stateMachine.currentState != currentTile.dropState)
                    GoStationaryState();
                break;
            case TileTypeEnum.TimeBonus:
                _currentTile = _tileTimeBonus;
                _currentTile.Update();
                _currentTile.tileElemntType = _tileElementType;
                if (stateMachine.currentState != currentTile.dropState)
                    GoStationaryState();
                break;
			case TileTypeEnum.TimeBomb:
                _currentTile = _tileTimeBomb;
                _currentTile.Update();
                _currentTile.tileElemntType = _tileElementType;
                if (stateMachine.currentState != currentTile.dropState)
                    GoStationaryState();
                break;
			
			case TileTypeEnum.None:
            // None and any unlisted type log the type and an error and leave _currentTile on its
            // previous component.
            default:
			    Debug.Log(type);
				Debug.LogError("Such tile doesn't exist!");
				break;
		}
	}
    #region Slide
    /// <summary>
    /// Centre probes sit two tiles away along each axis and diagonal probes one tile away. With
    /// tileSize (1,1) at (0,0), up-centre is (0,2) and up-left is (-1,1). Points are computed from
    /// the current position, so they are stale once the tile moves.
    /// </summary>
    protected void UpdatePotentialRayPosition()
    {
        _upCenterCastPoint = this._transform.position + new Vector3(0, this.GetTileSize().y * 2, 0);
        _downCenterCastPoint = this._transform.position + new Vector3(0, -this.GetTileSize().y * 2, 0);
        _leftCenterCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x * 2, 0, 0);
        _rightCenterCastPoint = this._transform.position + new Vector3(this.GetTileSize().x * 2, 0, 0);
        _upLeftCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x, this.GetTileSize().y, 0);
        _upRightCastPoint = this._transform.position + new Vector3(this.GetTileSize().x, this.GetTileSize().y, 0);
        _downLeftCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x, -this.GetTileSize().y, 0);
        _downRightCastPoint = this._transform.position + new Vector3(this.GetTileSize().x, -this.GetTileSize().y, 0);
    }
    
    /// <summary>
    /// Each point sits half a tile plus 0.2 units past the centre along one axis, just beyond the
    /// tile's edge. With tileSize (1,1) at (3,5), the right point is (3.7,5) and the down point is
    /// (3,4.3).
    /// </summary>
    public void UpdateRayPosition()
    {
        _rightRayCastPoint = this._transform.position + new Vector3(this.GetTileSize().x * 0.5f + 0.2f, 0, 0);
        _leftRayCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x * 0.5f - 0.2f, 0, 0);
        _upRayCastPoint = this._transform.position + new Vector3(0, this.GetTileSize().y * 0.5f + 0.2f, 0);
        _downRayCastPoint = this._transform.position + new Vector3(0, -this.GetTileSize().y * 0.5f - 0.2f, 0);       
    }

    //for  4 corners updateslide
    protected void UpdateSlideRayPosition()
    {
        // Points are the exact corners, half a tile out on both axes; with tileSize (2,2) at
        // (0,0), left-down is (-1,-1) and right-up is (1,1).
        _leftDownRayCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x *0.5f, -this.GetTileSize().y *0.5f, 0);
        _rightDownRayCastPoint = this._transform.position + new Vector3(this.GetTileSize().x * 0.5f, -this.GetTileSize().y * 0.5f, 0);
        _leftUpRayCastPoint = this._transform.position + new Vector3(-this.GetTileSize().x * 0.5f, this.GetTileSize().y * 0.5f, 0);
        _rightUpRayCastPoint = this._transform.position + new Vector3(this.GetTileSize().x * 0.5f, this.GetTileSize().y * 0.5f, 0);

       
    }
    #endregion
    #region for editor&initialization
    /// <summary>
    /// Deferred spawn request. SetInitSpawn only records the targets and raises this flag; the next
    /// Update applies them through InitSpawn and lowers it.
    /// </summary>
    bool isToInitSpawn;
    TileTypeEnum targetTileType;
    TileElementEnum targetTileElementType;
    ItemTypeEnum targetItemType;
    /// <summary>
    /// Nothing changes until the next Update, so calling this twice before then keeps only the
    /// second set of targets.
    /// </summary>
    public void SetInitSpawn(TileTypeEnum tileTp, TileElementEnum tileEleTp, ItemTypeEnum itemTp = ItemTypeEnum.None)
    {
        isToInitSpawn = true;
        targetTileType = tileTp;
        targetTileElementType = tileEleTp;
        targetItemType = itemTp;
    }

    /// <summary>
    /// tileType is set first so the element and item setters that follow write into the component
    /// for the new type rather than the old one.
    /// </summary>
    void InitSpawn()
    {
        tileType = targetTileType;
        // ItemTypeEnum.None means the current item type is kept.
        if (targetItemType != ItemTypeEnum.None)
            itemType = targetItemType;
        tileElementType = targetTileElementType;

        // For the six base elements this overwrites any item type set just above with the item of
        // the same name; other elements keep it.
        SetNormalTileItemType(targetTileElementType);

        // The tile is always forced to stationary here, even for the newly spawned tiles that
        // SetTileRoutine leaves alone.
        GoStationaryState();
    }
    #endregion
    
    void Update()
    {
        if (isToInitSpawn)
        {
            InitSpawn();
            isToInitSpawn = false;
        }

        // Paces the Five blast. A tile is handed to KillTileUnspawnFive only while
        // _unspawnFiveGoing is true, and the flag stays down until that scheduled kill runs and
        // raises it again, so at most one kill is pending at a time.
        if (_checkUnspawnFiveDone && _unspawnFiveTilesToBeKilled.Count > 0 && _unspawnFiveGoing)
        {
            KillTileUnspawnFive();
            _unspawnFiveGoing = false;
        }
    }

    /// <summary>
    /// Shared by every Unspawn method and read later by the scheduled kill steps. Each new Unspawn
    /// call on this tile replaces it, and the score is written into the caller's own object.
    /// </summary>
    TileStateData _unspawnData;

    //two ways to invoke tile destroy, one is here in tileBehaviour, the other in TileDestroyState
    public void UnspawnHorizontal(object d)
    {

        // Horizontal blast: marks this tile destroying, counts it in the game manager's
        // destroyingCount, scores hits with destroySpecial and finds the container under the tile
        // by raycast.
        destroying = true;
        TileGameManager.Instance.destroyingCount++;
        _unspawnData = d as TileStateData;
        _unspawnData.score = ConfigContext.Instance.configFiles.scorePoint.destroySpecial;
        _currentContainer = GetCurrentContainer();
  
        // Only Normal containers are queued, each at most once. Every queued container also joins
        // the merge process list and marks its column as changed.
        _leftContainersToBeKilled.Clear();
        for (int i = 0; i < _currentContainer.leftContainers.Count; i++)
        {
            if (_currentContainer.leftContainers[i].containerType == TileContainerTypeEnum.Normal && !_leftContainersToBeKilled.Contains(_currentContainer.leftContainers[i]))
            {

                _leftContainersToBeKilled.Enqueue(_currentContainer.leftContainers[i]);
                AddContainterToProcessList(_currentContainer.leftContainers[i]);
				_currentContainer.leftContainers[i].groundContainer.column.changed = true;

            }
        }

        _rightContainerToBeKilled.Clear();
        for (int i = 0; i < _currentContainer.rightContainers.Count; i++)
        {
            if (_currentContainer.rightContainers[i].containerType == TileContainerTypeEnum.Normal && !_rightContainerToBeKilled.Contains(_currentContainer.rightContainers[i]))
            {
                _rightContainerToBeKilled.Enqueue(_currentContainer.rightContainers[i]);
                AddContainterToProcessList(_currentContainer.rightContainers[i]);
				_currentContainer.rightContainers[i].groundContainer.column.changed = true;
            }
        }

        effect.PlaySpecialParticleH(_currentContainer.GetPosition());

        // The done flags are reset before the chains start because a side with nothing to destroy
        // sets its flag synchronously inside its call. Resetting them afterwards would leave the
        // predicate false.
        _leftDone = false;
        _rightDone = false;

        
        // The right and left chains run independently; either may finish inside this call or
        // continue through two-frame scheduled steps.
        KillTilesRight();
        KillTilesLeft();
        // Once both sides report done, three frames pass, then destroying is cleared and
        // destroyingCount is decremented, balancing the increment above.
        ScheduledTaskManager.main.WaitUntil(_unspawnHorizontalDoneDele).Then(

           () =>
           {
               ScheduledTaskManager.main.WaitForFrame(3).Then(() =>
               {
                   destroying = false;
                   TileGameManager.Instance.destroyingCount--;
               });

           });
    }

    bool _leftDone;
    bool _rightDone;
    UntilTaskPredicate _unspawnHorizontalDoneDele;
    /// <summary>
    /// Ignores the elapsed time and only checks that both horizontal sides are done.
    /// </summary>
    bool UnspawnHorizontalDoneInspector(float elapse)
    {
        if (!_leftDone || !_rightDone)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Handles one queued container per step. Empty containers and skipped tiles are passed over at
    /// once by direct recursion, and a successful hit waits two frames before the next step.
    /// ProcessDestroyByContainer returns false only after destroying a spider web, which ends this
    /// side. Example: if the queue holds A normal, B web, C normal, A is destroyed, two frames
    /// later B's web goes, and C is left standing.
    /// </summary>
    private void KillTilesLeft()
    {
        if (_leftContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _leftContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                // A container with no tile but with blockers has one blocker hit, chosen as cage
                // first, then stone, then ice.
                List<Blocker> bs = container.GetCurrentBlockers();
                if(bs == null || bs.Count<=0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeft();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        // The container stays on the process list until the two-frame wait ends;
                        // only then is it removed and the next container handled.
                        ScheduledTaskManager.main.WaitForFrame(2).Then(()=>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesLeft();
                        });                        
                    }
                    else
                    {
                        // Stop: the rest of the queue is dropped and KillTilesLeftLeftover takes
                        // every left container off the process list, including any that were never
                        // reached.
                        _leftContainersToBeKilled.Clear();
                        KillTilesLeftLeftover();
                        _leftDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                // Items and tiles already in their destroy or slide state are not touched and are
                // passed over with no frame gap.
                RemoveContainerFromProcessList(container);
                KillTilesLeft();
            }
            else
            {
                // A tile that is destroyed or filtered out both return true here; only a web hit
                // returns false and stops the side.
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {                 
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() => {
                        RemoveContainerFromProcessList(container);
                        KillTilesLeft();
                    });
                }
                else
                {
                    _leftContainersToBeKilled.Clear();
                    KillTilesLeftLeftover();
                    _leftDone = true;
                }
            }
        }
        else _leftDone = true;
    }

    /// <summary>
    /// Mirror of KillTilesLeft over the right queue. A web hit ends it through
    /// KillTilesRightLeftover, and _rightDone is raised when the side stops or its queue empties.
    /// </summary>
    private void KillTilesRight()
    {
        if (_rightContainerToBeKilled.Count > 0)
        {
            TileContainerBase container = _rightContainerToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRight();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {                        
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesRight();
                        });
                    }
                    else
                    {
                        _rightContainerToBeKilled.Clear();
                        KillTilesRightLeftover();
                        _rightDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesRight();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        KillTilesRight();
                    });
                }
                else
                {
                    _rightContainerToBeKilled.Clear();
                    KillTilesRightLeftover();
                    _rightDone = true;
                }
            }
        }
        else _rightDone = true;
    }

    /// <summary>
    /// Vertical blast built like UnspawnHorizontal over the upward and downward container arrays
    /// and scored with destroySpecial. It leaves destroyingCount as it is.
    /// </summary>
    public void UnspawnVertical(object d)
    {
        destroying = true;
        _unspawnData = d as TileStateData;
        _unspawnData.score = ConfigContext.Instance.configFiles.scorePoint.destroySpecial;
        _currentContainer = GetCurrentContainer();

        _upwardsContainersToBeKilled.Clear();
        for (int i = 0; i < _currentContainer.upwardContainers.Length; i++)
        {
            if (_currentContainer.upwardContainers[i].containerType == TileContainerTypeEnum.Normal && !_upwardsContainersToBeKilled.Contains(_currentContainer.upwardContainers[i]))
            {

                AddContainterToProcessList(_currentContainer.upwardContainers[i]);
                _upwardsContainersToBeKilled.Enqueue(_currentContainer.upwardContainers[i]);

                _currentContainer.upwardContainers[i].groundContainer.column.changed = true;
            }
        }

        _downwardsContainersToBeKilled.Clear();
        for (int i = 0; i < _currentContainer.downwardContainers.Length; i++)
        {
            if (_currentContainer.downwardContainers[i].containerType == TileContainerTypeEnum.Normal && !_downwardsContainersToBeKilled.Contains(_currentContainer.downwardContainers[i]))
            {

				AddContainterToProcessList(_currentContainer.downwardContainers[i]);
                _downwardsContainersToBeKilled.Enqueue(_currentContainer.downwardContainers[i]);

                _currentContainer.downwardContainers[i].groundContainer.column.changed = true;
            }
        }

        
        effect.PlaySpecialParticleV(_currentContainer.GetPosition());

        // Reset before the chains start for the same reason as in the horizontal blast: an empty
        // side marks itself done synchronously.
        _upDone = false;
        _downDone = false;        

        KillTilesUp();
        KillTilesDown();

        // Three frames after both vertical sides report done, destroying is cleared.
        ScheduledTaskManager.main.WaitUntil(_unspawnVerticleDoneDele).Then(

               () =>
               {                    
                   ScheduledTaskManager.main.WaitForFrame(3).Then(()=>
                   {
                       destroying = false;
                       

                   });
               });
    }
    /// <summary>
    /// Same stepping as KillTilesLeft over the upward queue. A web hit clears the queue, runs
    /// KillTilesUpLeftover and raises _upDone.
    /// </summary>
    private void KillTilesUp()
    {
        if (_upwardsContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _upwardsContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesUp();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {                        
                        ScheduledTaskManager.main.WaitForFrame(2).Then(()=>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesUp();
                        });
                    }
                    else
                    {
                        _upwardsContainersToBeKilled.Clear();
                        KillTilesUpLeftover();
                        _upDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState()|| t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesUp();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {                   
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        KillTilesUp();
                    });
                }
                else
                {
                    _upwardsContainersToBeKilled.Clear();
                    KillTilesUpLeftover();
                    _upDone = true;
                }
            }
        }
        else _upDone = true;       
    }

    /// <summary>
    /// Same stepping as KillTilesLeft over the downward queue. A web hit clears it, runs
    /// KillTilesDownLeftover and raises _downDone.
    /// </summary>
    private void KillTilesDown()
    {
        if (_downwardsContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _downwardsContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesDown();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesDown();
                        });
                    }
                    else
                    {
                        _downwardsContainersToBeKilled.Clear();
                        KillTilesDownLeftover();
                        _downDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState()|| t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesDown();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        KillTilesDown();
                    });
                }
                else
                {
                    _downwardsContainersToBeKilled.Clear();
                    KillTilesDownLeftover();
                    _downDone = true;
                }
            }
        }
        else _downDone = true;
    }

    bool _upDone;
    bool _downDone;
    UntilTaskPredicate _unspawnVerticleDoneDele;
    /// <summary>
    /// Ignores the elapsed time and only checks that both vertical sides are done.
    /// </summary>
    bool UnspawnVerticleDoneInspector(float elapse)
    {
        if (!_upDone || !_downDone)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Per-direction work queues reused across blasts; each Unspawn clears the queues it uses
    /// before filling them.
    /// </summary>
    Queue<TileContainerBase> _leftContainersToBeKilled = new Queue<TileContainerBase>();
    Queue<TileContainerBase> _rightContainerToBeKilled = new Queue<TileContainerBase>();    
    Queue<TileContainerBase> _upwardsContainersToBeKilled = new Queue<TileContainerBase>();
    Queue<TileContainerBase> _downwardsContainersToBeKilled = new Queue<TileContainerBase>();
    /// <summary>
    /// The T blast below gathers up to eight containers: the four orthogonal neighbours and the
    /// first entry of each diagonal list, each only if it exists, is Normal and is not queued yet.
    /// </summary>
    public void UnspawnT(object d)
    {
        destroying = true;
        _unspawnData = d as TileStateData;
        _unspawnData.score = ConfigContext.Instance.configFiles.scorePoint.destroyT;
        _currentContainer = GetCurrentContainer();
        containersTToBeKilled.Clear();

        // The blast is scored with destroyT. Every neighbour that qualifies joins both the local
        // queue and the merge process list and marks its column as changed.
        if (_currentContainer.neighborUp != null && _currentContainer.neighborUp.containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.neighborUp))
        {
            containersTToBeKilled.Enqueue(_currentContainer.neighborUp);
            AddContainterToProcessList(_currentContainer.neighborUp);
            _currentContainer.neighborUp.groundContainer.column.changed = true;
        }       
        
        if (_currentContainer.neighborDown != null && _currentContainer.neighborDown.containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.neighborDown))
        {
            containersTToBeKilled.Enqueue(_currentContainer.neighborDown);
            AddContainterToProcessList(_currentContainer.neighborDown);
            _currentContainer.neighborDown.groundContainer.column.changed = true;
        }

        if (_currentContainer.neighborLeft != null && _currentContainer.neighborLeft.containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.neighborLeft))
        {
            containersTToBeKilled.Enqueue(_currentContainer.neighborLeft);
            AddContainterToProcessList(_currentContainer.neighborLeft);
            _currentContainer.neighborLeft.groundContainer.column.changed = true;
        }

        if (_currentContainer.neighborRight != null && _currentContainer.neighborRight.containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.neighborRight))
        {
            containersTToBeKilled.Enqueue(_currentContainer.neighborRight);
            AddContainterToProcessList(_currentContainer.neighborRight);
            _currentContainer.neighborRight.groundContainer.column.changed = true;
        }


        // For the diagonals, Count > 0 is tested first so index 0 is only read from a non-empty
        // list.
        if (_currentContainer.leftUpContainers.Count > 0 && _currentContainer.leftUpContainers[0] != null && _currentContainer.leftUpContainers[0].containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.leftUpContainers[0]))
        {
            containersTToBeKilled.Enqueue(_currentContainer.leftUpContainers[0]);
            AddContainterToProcessList(_currentContainer.leftUpContainers[0]);
            _currentContainer.leftUpContainers[0].groundContainer.column.changed = true;
        }

        if (_currentContainer.rightUpContainers.Count > 0 && _currentContainer.rightUpContainers[0] != null && _currentContainer.rightUpContainers[0].containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.rightUpContainers[0]))
        {
            containersTToBeKilled.Enqueue(_currentContainer.rightUpContainers[0]);
            AddContainterToProcessList(_currentContainer.rightUpContainers[0]);
            _currentContainer.rightUpContainers[0].groundContainer.column.changed = true;
        }


        if (_currentContainer.leftDownContainers.Count > 0 && _currentContainer.leftDownContainers[0] != null && _currentContainer.leftDownContainers[0].containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.leftDownContainers[0]))
        {
            containersTToBeKilled.Enqueue(_currentContainer.leftDownContainers[0]);
            AddContainterToProcessList(_currentContainer.leftDownContainers[0]);
            _currentContainer.leftDownContainers[0].groundContainer.column.changed = true;
        }

        if (_currentContainer.rightDownContainers.Count > 0 && _currentContainer.rightDownContainers[0] != null && _currentContainer.rightDownContainers[0].containerType == TileContainerTypeEnum.Normal && !containersTToBeKilled.Contains(_currentContainer.rightDownContainers[0]))
        {
            containersTToBeKilled.Enqueue(_currentContainer.rightDownContainers[0]);
            AddContainterToProcessList(_currentContainer.rightDownContainers[0]);
            _currentContainer.rightDownContainers[0].groundContainer.column.changed = true;
        }
        // The effect plays only when the library and the container are both present.
        if (effect != null && _currentContainer != null)
            effect.PlaySpecialT(_currentContainer.GetPosition());        
        
        // Every gathered container is hit in one synchronous pass, so this blast needs no done
        // flags or predicate.
        KillTilesAround();

        // destroying is cleared a fixed five frames later, after the two-frame removals that
        // KillTilesAround schedules.
        ScheduledTaskManager.main.WaitForFrame(5).Then(
            () =>
        {
            destroying = false;
        });
    }

    /// <summary>
    /// Queue for the T blast, filled by UnspawnT and emptied in a single loop.
    /// </summary>
    Queue<TileContainerBase> containersTToBeKilled = new Queue<TileContainerBase>();
    /// <summary>
    /// A container whose hit returns true is taken off the merge process list two frames later.
    /// Empty containers, skipped tiles and a web that was hit are taken off at once.
    /// </summary>
    private void KillTilesAround()
    {
        // Unlike the directional chains, a web hit does not stop the pass; every queued container
        // is handled in order.
        while(containersTToBeKilled.Count>0)
        {
            TileContainerBase container = containersTToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    //nothing to be handled
                    RemoveContainerFromProcessList(container);
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                        });
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                
            }

            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);                        
                    });
                }
                else
                    RemoveContainerFromProcessList(container);

            }
            
        }
      
    }

    /// <summary>
    /// Diagonal queues for the X blast, one per direction, each processed as its own chain.
    /// </summary>
    Queue<TileContainerBase> _leftUpContainersToBeKilled = new Queue<TileContainerBase>();
    Queue<TileContainerBase> _rightUpContainersToBeKilled = new Queue<TileContainerBase>();
    Queue<TileContainerBase> _leftDownContainersToBeKilled = new Queue<TileContainerBase>();
    Queue<TileContainerBase> _rightDownContainersToBeKilled = new Queue<TileContainerBase>();
    /// <summary>
    /// X blast: scored with destroyT like the T blast, it sweeps the four diagonals as separate
    /// stepped chains and waits for all four.
    /// </summary>
    public void UnspawnX(object d)
    {
        destroying = true;
        _unspawnData = d as TileStateData;
        _unspawnData.score = ConfigContext.Instance.configFiles.scorePoint.destroyT;
        _currentContainer = GetCurrentContainer();
        // A tile converted by a Five reaches only indices 0 and 1 of each diagonal list, because
        // the i > 1 test breaks at the third entry. With five containers up-left, only the first
        // two are queued.
        if (convertedByFive)
        {
            _leftUpContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.leftUpContainers.Count; i++)
            {
                if (i > 1)
                    break;

                if (_currentContainer.leftUpContainers[i].containerType == TileContainerTypeEnum.Normal && !_leftUpContainersToBeKilled.Contains(_currentContainer.leftUpContainers[i]))
                {

                    _leftUpContainersToBeKilled.Enqueue(_currentContainer.leftUpContainers[i]);
                    AddContainterToProcessList(_currentContainer.leftUpContainers[i]);
                    _currentContainer.leftUpContainers[i].groundContainer.column.changed = true;
                }
            }

            _rightUpContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.rightUpContainers.Count; i++)
            {
                if (i > 1)
                    break;
                if (_currentContainer.rightUpContainers[i].containerType == TileContainerTypeEnum.Normal && !_rightUpContainersToBeKilled.Contains(_currentContainer.rightUpContainers[i]))
                {
                    _rightUpContainersToBeKilled.Enqueue(_currentContainer.rightUpContainers[i]);
                    AddContainterToProcessList(_currentContainer.rightUpContainers[i]);
                    _currentContainer.rightUpContainers[i].groundContainer.column.changed = true;
                }

            }
            _leftDownContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.leftDownContainers.Count; i++)
            {
                if (i > 1)
                    break;
                if (_currentContainer.leftDownContainers[i].containerType == TileContainerTypeEnum.Normal && !_leftDownContainersToBeKilled.Contains(_currentContainer.leftDownContainers[i]))
                {
                    _leftDownContainersToBeKilled.Enqueue(_currentContainer.leftDownContainers[i]);
                    AddContainterToProcessList(_currentContainer.leftDownContainers[i]);
                    currentContainer.leftDownContainers[i].groundContainer.column.changed = true;
                }
            }

            _rightDownContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.rightDownContainers.Count; i++)
            {
                if (i > 1)
                    break;
                if (_currentContainer.rightDownContainers[i].containerType == TileContainerTypeEnum.Normal && !_rightDownContainersToBeKilled.Contains(_currentContainer.rightDownContainers[i]))
                {
                    _rightDownContainersToBeKilled.Enqueue(_currentContainer.rightDownContainers[i]);
                    AddContainterToProcessList(_currentContainer.rightDownContainers[i]);
                    _currentContainer.rightDownContainers[i].groundContainer.column.changed = true;
                }
            }
        }

        else
        {
            // Otherwise each diagonal list is queued in full, keeping only Normal containers that
            // are not queued yet.
            _leftUpContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.leftUpContainers.Count; i++)
            {
                if (_currentContainer.leftUpContainers[i].containerType == TileContainerTypeEnum.Normal && !_leftUpContainersToBeKilled.Contains(_currentContainer.leftUpContainers[i]))
                {

                    _leftUpContainersToBeKilled.Enqueue(_currentContainer.leftUpContainers[i]);
                    AddContainterToProcessList(_currentContainer.leftUpContainers[i]);
                    _currentContainer.leftUpContainers[i].groundContainer.column.changed = true;
                }
            }

            _rightUpContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.rightUpContainers.Count; i++)
            {
                
                if (_currentContainer.rightUpContainers[i].containerType == TileContainerTypeEnum.Normal && !_rightUpContainersToBeKilled.Contains(_currentContainer.rightUpContainers[i]))
                {
                    _rightUpContainersToBeKilled.Enqueue(_currentContainer.rightUpContainers[i]);
                    AddContainterToProcessList(_currentContainer.rightUpContainers[i]);
                    _currentContainer.rightUpContainers[i].groundContainer.column.changed = true;
                }

            }
            _leftDownContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.leftDownContainers.Count; i++)
            {
                
                if (_currentContainer.leftDownContainers[i].containerType == TileContainerTypeEnum.Normal && !_leftDownContainersToBeKilled.Contains(_currentContainer.leftDownContainers[i]))
                {
                    _leftDownContainersToBeKilled.Enqueue(_currentContainer.leftDownContainers[i]);
                    AddContainterToProcessList(_currentContainer.leftDownContainers[i]);
                    currentContainer.leftDownContainers[i].groundContainer.column.changed = true;
                }
            }

            _rightDownContainersToBeKilled.Clear();
            for (int i = 0; i < _currentContainer.rightDownContainers.Count; i++)
            {
                
                if (_currentContainer.rightDownContainers[i].containerType == TileContainerTypeEnum.Normal && !_rightDownContainersToBeKilled.Contains(_currentContainer.rightDownContainers[i]))
                {
                    _rightDownContainersToBeKilled.Enqueue(_currentContainer.rightDownContainers[i]);
                    AddContainterToProcessList(_currentContainer.rightDownContainers[i]);
                    _currentContainer.rightDownContainers[i].groundContainer.column.changed = true;
                }
            }
        }

        effect.PlaySpecialT(_currentContainer.GetPosition());        

        // All four flags are reset before any chain starts, since a diagonal with nothing to hit
        // sets its flag inside its own call.
        _LeftUpDone = false;
        _RightUpDone = false;
        _LeftDownDone = false;
        _RightDownDone = false;

        
        KillTilesLeftUp();
        KillTilesRightUp();
        KillTilesLeftDown();
        KillTilesRightDown();

        // After all four diagonals report done, five frames pass before destroying is cleared.
        ScheduledTaskManager.main.WaitUntil(_unspawnXDoneDele).Then(

               () =>
               {
                   
                   ScheduledTaskManager.main.WaitForFrame(5).Then(() =>
                   {
                       destroying = false;
                   });
               });
    }

    bool _checkUnspawnXDone;
    bool _LeftUpDone;
    bool _RightUpDone;
    bool _LeftDownDone;
    bool _RightDownDone;
    UntilTaskPredicate _unspawnXDoneDele;
    /// <summary>
    /// Ignores the elapsed time and only checks that all four diagonal chains are done.
    /// </summary>
    bool UnspawnXDoneInspector(float elapse)
    {
        if (!_LeftUpDone|| !_RightUpDone || !_LeftDownDone || !_RightDownDone)
            return false;
        else
            return true;
    }
    /// <summary>
    /// Same stepping as KillTilesLeft over the up-left queue and ending with _LeftUpDone.
    /// </summary>
    private void KillTilesLeftUp()
    {
        if (_leftUpContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _leftUpContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftUp();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesLeftUp();
                        });
                    }
                    else
                    {
                        // The cleanup runs before the queue is cleared here, which gives the same
                        // result: the cleanup walks the container's leftUpContainers list, not the
                        // queue.
                        KillTilesLeftUpLeftover();
                        _leftUpContainersToBeKilled.Clear();
                        _LeftUpDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesLeftUp();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {                   
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        KillTilesLeftUp();
                    });
                }
                else
                {
                    KillTilesLeftUpLeftover();
                    _leftUpContainersToBeKilled.Clear();
                    _LeftUpDone = true;
                }
            }
        }
        else _LeftUpDone = true;
    }

    /// <summary>
    /// Same stepping as KillTilesLeft over the up-right queue; a web hit ends it through
    /// KillTilesRighUpLeftover.
    /// </summary>
    private void KillTilesRightUp()
    {
        if (_rightUpContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _rightUpContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightUp();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesRightUp();
                        });
                    }
                    else
                    {
                        _rightUpContainersToBeKilled.Clear();
                        KillTilesRighUpLeftover();
                        _RightUpDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesRightUp();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {

                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                    {
                        RemoveContainerFromProcessList(container);
                        KillTilesRightUp();
                    });
                }
                else
                {
                    _rightUpContainersToBeKilled.Clear();
                    KillTilesRighUpLeftover();
                    _RightUpDone = true;
                }
            }
        }
        else _RightUpDone = true;
    }

    /// <summary>
    /// Same stepping as KillTilesLeft over the down-left queue; a web hit ends it through
    /// KillTilesLeftDownLeftover.
    /// </summary>
    private void KillTilesLeftDown()
    {
        if (_leftDownContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _leftDownContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftDown();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesLeftDown();
                        });
                    }
                    else
                    {
                        _leftDownContainersToBeKilled.Clear();
                        KillTilesLeftDownLeftover();
                        _LeftDownDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesLeftDown();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {
                
                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesLeftDown();
                });
                }
                else
                {
                    KillTilesLeftDownLeftover();
                    _leftDownContainersToBeKilled.Clear();
                    _LeftDownDone = true;
                }
            }
        }
        else _LeftDownDone = true;
    }

    /// <summary>
    /// Same stepping as KillTilesLeft over the down-right queue; a web hit ends it through
    /// KillTilesRightDownLeftover.
    /// </summary>
    private void KillTilesRightDown()
    {
        if (_rightDownContainersToBeKilled.Count > 0)
        {
            TileContainerBase container = _rightDownContainersToBeKilled.Dequeue();
            Tile t = container.GetCurrentTile();
            if (t == null)
            {
                List<Blocker> bs = container.GetCurrentBlockers();
                if (bs == null || bs.Count <= 0)
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightDown();
                }
                else
                {
                    if (ProcessDestroyByContainer(container, _unspawnData) == true)
                    {
                        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                        {
                            RemoveContainerFromProcessList(container);
                            KillTilesRightDown();
                        });
                    }
                    else
                    {
                        _rightDownContainersToBeKilled.Clear();
                        KillTilesRightDownLeftover();
                        _RightDownDone = true;
                    }
                }
            }

            else if (t.tileType == TileTypeEnum.Item || t.currentTile.TestDestroyState() || t.currentTile.TestSlideState())
            {
                RemoveContainerFromProcessList(container);
                KillTilesRightDown();
            }
            else
            {
                if (ProcessDestroyByContainer(container, _unspawnData) == true)
                {

                    ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
                {
                    RemoveContainerFromProcessList(container);
                    KillTilesRightDown();
                });
                }
                else
                {
                    _rightDownContainersToBeKilled.Clear();
                    KillTilesRightDownLeftover();
                    _RightDownDone = true;
                }
            }
        }
        else _RightDownDone = true;
    }


    /// <summary>
    /// Tiles picked by UnspawnFive, taken one at a time by KillTileUnspawnFive.
    /// </summary>
    Queue<Tile> _unspawnFiveTilesToBeKilled = new Queue<Tile>();
    /// <summary>
    /// The Five blast that follows is scored with destroyFive. It collects every active tile
    /// sharing the source tile's element and hands them to Update-driven pacing instead of
    /// destroying them at once.
    /// </summary>
    public void UnspawnFive(object d)
    {
        destroying = true;
        _unspawnData = d as TileStateData;
        _unspawnData.score = ConfigContext.Instance.configFiles.scorePoint.destroyFive;
        _currentContainer = GetCurrentContainer();
        _unspawnFiveTilesToBeKilled.Clear();
        foreach(Tile t in TileGameManager.Instance.activeTiles)
        {
            // A tile qualifies only if it is active, not destroying, not newly spawned or
            // converted, not an item, web, MatchFive, quicksand or time bomb, and matches the
            // source element. Example: with source element Water, three Water normal tiles, one
            // Water web and one Water tile spawned this turn, three tiles are queued.
            if (t.gameObject.activeSelf && t.currentTile.TestDestroyState() == false  && t.tileType != TileTypeEnum.Item 
                && t.tileType != TileTypeEnum.SpiderWeb && t.tileType != TileTypeEnum.MatchFive
                && t.tileType != TileTypeEnum.QuickSand && t.tileType!= TileTypeEnum.TimeBomb && t.newlySpawned == false && t.newlyConverted == false
                && _unspawnData.sourceTile != null && t.tileElementType == _unspawnData.sourceTile.tileElementType && !_unspawnFiveTilesToBeKilled.Contains(t))
            {                
                t.destroiedByFive = true;
                _unspawnFiveTilesToBeKilled.Enqueue(t);               
                t.GetCurrentContainer().groundContainer.column.changed = true;
            }
        }

        // Raising both flags lets the next Update schedule the first kill.
        _unspawnFiveGoing = true;
        _checkUnspawnFiveDone = true;
        // The rotate effect is given the number of tiles about to be destroyed.
        EffectLibrary.GetInstance().PlayFiveRotate(GetPosition(), _unspawnFiveTilesToBeKilled.Count);

        // With a null sourceTile or no match the queue is empty from the start. Once it is empty
        // the predicate also lowers _checkUnspawnFiveDone, which stops Update from polling, and
        // destroying is cleared twenty frames later.
        ScheduledTaskManager.main.WaitUntil(_unspawnFiveDoneDele).Then(

           () =>
           {                    
               ScheduledTaskManager.main.WaitForFrame(20).Then(()=>
               {
                   destroying = false;            
                
               });
           });
    }

    bool _checkUnspawnFiveDone;
    bool _unspawnFiveGoing;
    UntilTaskPredicate _unspawnFiveDoneDele;
    /// <summary>
    /// Has a side effect: when the queue is empty it lowers _checkUnspawnFiveDone before reporting
    /// true.
    /// </summary>
    bool UnspawnFiveDoneInspector(float elapse)
    {
        if (_unspawnFiveTilesToBeKilled.Count <= 0)
        {
            _checkUnspawnFiveDone = false;
            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Waits six frames, then dequeues one tile, plays the beam from this tile's container to it
    /// and destroys it with the shared data. Re-raising _unspawnFiveGoing lets Update schedule the
    /// next kill, so consecutive tiles die at least six frames apart.
    /// </summary>
    void KillTileUnspawnFive()
    {
        ScheduledTaskManager.main.WaitForFrame(6).Then( () =>
        {
            Tile t = _unspawnFiveTilesToBeKilled.Dequeue();
            EffectLibrary.GetInstance().PlayFive2(_currentContainer.GetPosition(), t.GetPosition());
            t.Destruct(_unspawnData);
            _unspawnFiveGoing = true;
        } );
    }

#region Slide
    /// <summary>
    /// Takes every container in the up-left list off the merge process list, whether or not it was
    /// queued or reached.
    /// </summary>
    void KillTilesLeftUpLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.leftUpContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }


    /// <summary>
    /// Same removal for every container in the up-right list.
    /// </summary>
    void KillTilesRighUpLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.rightUpContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesLeftDownLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.leftDownContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesRightDownLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.rightDownContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesLeftLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.leftContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesRightLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.rightContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesUpLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.upwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }

    void KillTilesDownLeftover()
    {
        foreach (TileContainerBase t in _currentContainer.downwardContainers)
        {
            if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(t))
            {
                TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(t);
            }

        }
    }
    #endregion

    /// <summary>
    /// L blast: recomputes the probe points from the current position, then casts eight rays on the
    /// container layer, four from the edges and four from the corners. Each hit goes to ProcessHit
    /// and the results are ignored, so no ray depends on another and nothing is paced or added to
    /// the process list.
    /// </summary>
    public void UnspawnTileL(object d)
    {
        TileStateData data = d as TileStateData;
        data.score = ConfigContext.Instance.configFiles.scorePoint.destroyT;
        // Both updates are needed: the side rays start from the edge points and the diagonal rays
        // start from the corner points.
        UpdateRayPosition();
        UpdateSlideRayPosition();

        RaycastHit2D upHit = _rayCaster.CastRayUp(_upRayCastPoint, 20f, _cLayerMask);
        ProcessHit(upHit, data);
        RaycastHit2D leftHit = _rayCaster.CastRayLeft(_leftRayCastPoint, 20f, _cLayerMask);
        ProcessHit(leftHit, data);
        RaycastHit2D rightHit = _rayCaster.CastRayRight(_rightRayCastPoint, 20f, _cLayerMask);
        ProcessHit(rightHit, data);
        RaycastHit2D downHit = _rayCaster.CastRayDown(_downRayCastPoint, 20f, _cLayerMask);
        ProcessHit(downHit, data);
        RaycastHit2D leftUpHit = _rayCaster.CastRayLeftUp(_leftUpRayCastPoint, 20f, _cLayerMask);
        ProcessHit(leftUpHit, data);
        RaycastHit2D rightUpHit = _rayCaster.CastRayRightUp(_rightUpRayCastPoint, 20f, _cLayerMask);
        ProcessHit(rightUpHit, data);
        RaycastHit2D leftDownHit = _rayCaster.CastRayLeftDown(_leftDownRayCastPoint, 20f, _cLayerMask);
        ProcessHit(leftDownHit, data);
        RaycastHit2D rightDownHit = _rayCaster.CastRayRightDown(_rightDownRayCastPoint, 20f, _cLayerMask);
        ProcessHit(rightDownHit, data);
    }

    /// <summary>
    /// Walks the hits in order and stops after the first one ProcessHit reports true for, which is
    /// a destroyed web, cage or stone.
    /// </summary>
    public void ProcessHits(RaycastHit2D[] hits, TileStateData data)
    {
        foreach (RaycastHit2D hit in hits)
        {
            if (ProcessHit(hit, data))
                break;
        }
    }

    /// <summary>
    /// Returns true only when it destroyed a spider web, a cage or a stone. Destroying an ordinary
    /// tile, or finding nothing, returns false so callers keep going.
    /// </summary>
    public bool ProcessHit(RaycastHit2D hit, TileStateData data)
    {
        if (!hit.collider)
            return false;

        TileContainerBase container = hit.collider.GetComponent<TileContainerBase>();
        if (container)
        {
            Tile tile = container.GetCurrentTile();
            // A missing or blocked tile falls through to the blocker branch below.
            if (tile && !tile.isBlocked)
            {
                if (tile.tileType == TileTypeEnum.SpiderWeb)
                {
                    tile.Destruct(data);
                    return true;
                }
                if (!tile.newlyConverted && tile.tileType != TileTypeEnum.Item)
                {
                    tile.Destruct(data);
                }
            }
            else
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    // Blockers are checked in list order and the first cage or stone is destroyed;
                    // ice is not hit on this path, unlike in ProcessDestroyByContainer.
                    foreach (Blocker blocker in blockers)
                    {
                        if (blocker.blockerType == BlockerTypeEnum.Cage)
                        {
                            blocker.Destruct();
                            return true;
                        }
                        if (blocker.blockerType == BlockerTypeEnum.CrackedStone || blocker.blockerType == BlockerTypeEnum.Stone || blocker.blockerType == BlockerTypeEnum.SpecialStone)
                        {
                            blocker.speciallyDestroied = true;
                            blocker.Destruct();
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan of the merge step's current matched tiles; false when that list is empty.
    /// </summary>
    private bool IsMatchedTile(TileBehaviour testTile)
    {
        bool isMatched = false;
        if (TileGameManager.Instance.tileMerge.currentMatchedTiles.Count > 0)
        {
            foreach (Tile matchedTile in TileGameManager.Instance.tileMerge.currentMatchedTiles)
            {
                if (testTile == matchedTile)
                {
                    isMatched = true;
                    break;
                }
            }
        }
        return isMatched;
    }

    /// <summary>
    /// Returns false only when it destroys a spider web that was not already being destroyed. Every
    /// other outcome returns true, including a null container, a filtered tile or a container with
    /// no matching blocker. The directional chains treat false as their stop signal.
    /// </summary>
    public bool ProcessDestroyByContainer(TileContainerBase container, TileStateData data)
    {
        bool result = true;
        if (container)
        {
            Tile tile = container.GetCurrentTile();
            if (tile != null && !tile.isBlocked)
            {
                if (tile.tileType == TileTypeEnum.SpiderWeb)
                {
                    if (!tile.currentTile.TestDestroyState())
                    {
                        // A web is flagged as specially destroyed only when it is neither newly
                        // spawned nor newly converted.
                        if (!tile.newlySpawned && !tile.newlyConverted)
                            tile.speciallyDestroied = true;
                        tile.Destruct(data);
                        result = false;
                    }
                }
                else if (!tile.newlyConverted && tile.tileType != TileTypeEnum.Item && !tile.isBookedForConvert && !tile.currentTile.TestDestroyState())
                {
                    // A tile that is part of the current match, or a newly spawned one, is
                    // destroyed without the speciallyDestroied flag.
                    if (!tile.newlySpawned && !IsMatchedTile(tile))
                        tile.speciallyDestroied = true;
                    tile.Destruct(data);
                    result = true;
                }
            }
            else
            {
                List<Blocker> blockers = container.GetCurrentBlockers();
                if (blockers != null && blockers.Count > 0)
                {
                    // Priority does not follow list order: a cage if any, else a stone, else ice,
                    // and only one blocker is destroyed per call.
                    Blocker cage = HasCage(blockers);
                    if (cage != null)
                    {
                        cage.speciallyDestroied = true;
                        cage.Destruct();
                        result = true;
                    }
                    else
                    {
                        Blocker stone = HasStone(blockers);
                        if (stone != null)
                        {
                            stone.speciallyDestroied = true;
                            stone.Destruct();
                            result = true;
                        }
                        else
                        {
                            Blocker ice = HasIce(blockers);
                            if (ice != null)
                            {
                                ice.speciallyDestroied = true;
                                ice.Destruct();
                                result = true;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first cracked, plain or special stone in list order, or null.
    /// </summary>
    private Blocker HasStone(List<Blocker> blockers)
    {
        Blocker found = null;
        foreach (Blocker blocker in blockers)
        {
            if (blocker.blockerType == BlockerTypeEnum.CrackedStone || blocker.blockerType == BlockerTypeEnum.Stone || blocker.blockerType == BlockerTypeEnum.SpecialStone)
            {
                found = blocker;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Returns the first cage in list order, or null.
    /// </summary>
    private Blocker HasCage(List<Blocker> blockers)
    {
        Blocker found = null;
        foreach (Blocker blocker in blockers)
        {
            if (blocker.blockerType == BlockerTypeEnum.Cage)
            {
                found = blocker;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Returns the first ice or heavy ice in list order, or null.
    /// </summary>
    private Blocker HasIce(List<Blocker> blockers)
    {
        Blocker found = null;
        foreach (Blocker blocker in blockers)
        {
            if (blocker.blockerType == BlockerTypeEnum.Ice || blocker.blockerType == BlockerTypeEnum.HeavyIce)
            {
                found = blocker;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Keeps the shared list free of duplicates, so a container reached by two blasts is registered
    /// once and a single removal takes it off.
    /// </summary>
    private void AddContainterToProcessList(TileContainerBase cToBeAdded)
    {
        if (!TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeAdded))
        {
            TileGameManager.Instance.tileMerge.containersToBeProcessed.Add(cToBeAdded);
        }
    }

    /// <summary>
    /// Does nothing when the container is not on the list, so the several removal paths may
    /// overlap.
    /// </summary>
    private void RemoveContainerFromProcessList(TileContainerBase cToBeRemoved)
    {
        if (TileGameManager.Instance.tileMerge.containersToBeProcessed.Contains(cToBeRemoved))
        {
            TileGameManager.Instance.tileMerge.containersToBeProcessed.Remove(cToBeRemoved);
        }
    }

    /// <summary>
    /// Maps each of the six base elements to the item type of the same name through the itemType
    /// setter, which also updates the current component. Any other element leaves itemType
    /// unchanged.
    /// </summary>
    public void SetNormalTileItemType(TileElementEnum _tileElementType)
    {
        if (_tileElementType == TileElementEnum.TileFire)
            itemType = ItemTypeEnum.TileFire;
        else if (_tileElementType == TileElementEnum.TileFlower)
            itemType = ItemTypeEnum.TileFlower;
        else if (_tileElementType == TileElementEnum.TileMashroom)
            itemType = ItemTypeEnum.TileMashroom;
        else if (_tileElementType == TileElementEnum.TileSun)
            itemType = ItemTypeEnum.TileSun;
        else if (_tileElementType == TileElementEnum.TileTree)
            itemType = ItemTypeEnum.TileTree;
        else if (_tileElementType == TileElementEnum.TileWater)
            itemType = ItemTypeEnum.TileWater;
    }

    /// <summary>
    /// Refreshes _currentContainer by raycast and passes the destroyed tile to each existing
    /// orthogonal neighbour container. Nothing happens when no container is hit.
    /// </summary>
    public void OnNeighbourDestroied(TileBehaviour destroiedTile)
    {
        _currentContainer = GetCurrentContainer();
        if (_currentContainer != null)
        {
            if (_currentContainer.neighborUp != null)
                _currentContainer.neighborUp.OnTileNeighbourDestroied(destroiedTile);
            if (_currentContainer.neighborRight != null)
                _currentContainer.neighborRight.OnTileNeighbourDestroied(destroiedTile);
            if (_currentContainer.neighborDown != null)
                _currentContainer.neighborDown.OnTileNeighbourDestroied(destroiedTile);
            if (_currentContainer.neighborLeft != null)
                _currentContainer.neighborLeft.OnTileNeighbourDestroied(destroiedTile);
        }
    }

    #region Editor
    /// <summary>
    /// Looks up its own RayCaster and container layer instead of the fields InitAwake fills, and
    /// uses the editor cast. The ray must hit a collider, because the collider is read without a
    /// check.
    /// </summary>
    public TileContainerBase GetEditorCurrentContainer()
    {
        RayCaster caster = GetComponentInChildren<RayCaster>();
        int containerLayer = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
        RaycastHit2D hitInfo = caster.EditorCastRayForward(containerLayer);
        return hitInfo.collider.GetComponent<TileContainerBase>();
    }

    /// <summary>
    /// Writes the field directly and shows the number in the first tk2dTextMesh found on or under
    /// the tile.
    /// </summary>
    public void SetEditorDurability(int dur)
    {
        _durability = dur;
        tk2dTextMesh textMesh = GetComponentInChildren<tk2dTextMesh>();
        textMesh.text = dur.ToString();
    }

    /// <summary>
    /// Goes through the tileType setter, so a change to Item also runs SetTile. The element and
    /// item are then written straight to the fields, and the sprite is named after the item type.
    /// </summary>
    public void ResetEditorItem(ItemTypeEnum itemType)
    {
        tileType = TileTypeEnum.Item;
        _tileElementType = TileElementEnum.None;
        _itemType = itemType;
        tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
        sprite.SetSprite(itemType.ToString());
    }

    /// <summary>
    /// In play mode only the four special types are converted, through the Tile's own conversion
    /// methods; any other type does nothing.
    /// </summary>
    public void SwitchTileType(Tile t, TileTypeEnum tType)
    {
        if (Application.isPlaying)
        {
            if (tType == TileTypeEnum.SpecialHorizon)
                t.ConvertToSpecialHorizon();
            else if (tType == TileTypeEnum.SpecialVertical)
                t.ConvertToSpecialVertical();
            else if (tType == TileTypeEnum.MatchT)
                t.ConvertToT();
            else if (tType == TileTypeEnum.MatchFive)
                t.ConvertToFive();
        }
        else
        {
            // DestroyImmediate is used because Unity's deferred Destroy cannot be used outside
            // play mode. The new editor type is then applied to this component.
            ParticleSystem[] particles = t.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                DestroyImmediate(particle.gameObject);
            }
            SetEditorTileType(tType);
        }
    }

    /// <summary>
    /// Writes _tileType straight to the field, bypassing SetTile and the state components, and then
    /// redresses the sprite. Types without a case leave the tile unchanged.
    /// </summary>
    public void SetEditorTileType(TileTypeEnum tileType)
    {
        tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
        Transform spriteParent = sprite.transform.parent;
        TileConfigData config = GameObjectUtil.FindObjectByType<TileConfigData>();
        switch (tileType)
        {
            case TileTypeEnum.Normal:
                _tileType = TileTypeEnum.Normal;
                DressMeEditor(_tileElementType);
                break;
            case TileTypeEnum.Spawner:
                _tileType = TileTypeEnum.Spawner;
                _tileElementType = TileElementEnum.None;
                DressMeEditor(tileType);
                break;
            case TileTypeEnum.SpecialHorizon:
                _tileType = TileTypeEnum.SpecialHorizon;
                // Special types first sync the stored item type to the element so the item matches
                // the coloured special sprite.
                SetEditorNormalTileItemType(_tileElementType);
                DressSpecialHorizontalEditor(_tileElementType);
                break;
            case TileTypeEnum.SpecialVertical:
                _tileType = TileTypeEnum.SpecialVertical;
                SetEditorNormalTileItemType(_tileElementType);
                DressSpecialVerticalEditor(_tileElementType);
                break;
            case TileTypeEnum.MatchT:
                _tileType = TileTypeEnum.MatchT;
                SetEditorNormalTileItemType(_tileElementType);
                DressSpecialTEditor(_tileElementType);
                break;
            case TileTypeEnum.MatchFive:
                // MatchFive has no element or item; both fields are cleared before the rainbow
                // sprite is set.
                _tileElementType = TileElementEnum.None;
                _tileType = TileTypeEnum.MatchFive;
                _itemType = ItemTypeEnum.None;
                DressSpecialFiveEditor();
                break;
            case TileTypeEnum.ColorStar:
                _tileType = tileType;
                DressMeEditor(_tileElementType);
                break;
            case TileTypeEnum.QuickSand:
                _tileType = tileType;
                float quickSandLayer = config.blockerQuickSandLayer;
                // The sprite's parent gets the configured quicksand layer as its z value through
                // Vector3Helper.ModifyZ before the quicksand sprite is applied.
                spriteParent.position = Vector3Helper.ModifyZ(spriteParent.position, quickSandLayer);
                DressMeEditor(TileTypeEnum.QuickSand);
                break;
            case TileTypeEnum.SpiderWeb:
                _tileType = tileType;
                DressMeEditor(TileTypeEnum.SpiderWeb);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Editor counterpart of SetNormalTileItemType that writes only the field, with no forwarding
    /// to a component.
    /// </summary>
    public void SetEditorNormalTileItemType(TileElementEnum _tileElementType)
    {
        if (_tileElementType == TileElementEnum.TileFire)
            _itemType = ItemTypeEnum.TileFire;
        else if (_tileElementType == TileElementEnum.TileFlower)
            _itemType = ItemTypeEnum.TileFlower;
        else if (_tileElementType == TileElementEnum.TileMashroom)
            _itemType = ItemTypeEnum.TileMashroom;
        else if (_tileElementType == TileElementEnum.TileSun)
            _itemType = ItemTypeEnum.TileSun;
        else if (_tileElementType == TileElementEnum.TileTree)
            _itemType = ItemTypeEnum.TileTree;
        else if (_tileElementType == TileElementEnum.TileWater)
            _itemType = ItemTypeEnum.TileWater;
    }

    public void ChangeEffect(TileElementEnum _enum)
    {
    }

    public void ChangeEffect()
    {
    }

    public void SetEditorElementType(TileElementEnum elementType)
    {
        _tileElementType = elementType;
    }

    /// <summary>
    /// Picks a random base element for the tile and syncs the sprite and item type.
    /// </summary>
    public void ResetEditorRandomTile()
    {
        int maxElementCount = 7;
        ConditionConfig condition = GameObjectUtil.FindObjectByType<ConditionConfig>();
        int elementCount = 0;
        if (condition != null)
            elementCount = condition.tileElementCount + 1;
        // Values below 4 fall back to the full 7, and larger values are capped at 7. Random.Range
        // with ints excludes its upper bound, so tileElementCount 4 gives elementCount 5 and
        // element values 1 to 4, while a missing config gives elementCount 7 and values 1 to 6.
        if (elementCount < 4)
            elementCount = maxElementCount;
        else
            elementCount = Mathf.Min(elementCount, maxElementCount);

        if (_tileType == TileTypeEnum.ColorStar)
        {
            // Colour stars and time bombs draw the same random element but show it through their
            // own sprite names, mapped by TileToBlockerType and TileToTimeBombType.
            _tileElementType = (TileElementEnum)UnityEngine.Random.Range(1, elementCount);
            tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
            sprite.SetSprite(TileToBlockerType(_tileElementType).ToString());
        }
        else if (_tileType == TileTypeEnum.TimeBomb)
        {
            _tileElementType = (TileElementEnum)UnityEngine.Random.Range(1, elementCount);
            tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
            sprite.SetSprite(TileToTimeBombType(_tileElementType).ToString());
        }
        else
        {
            _tileElementType = (TileElementEnum)UnityEngine.Random.Range(1, elementCount);
            tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
            sprite.SetSprite(_tileElementType.ToString());
        }
        SetEditorNormalTileItemType(_tileElementType);
    }

    /// <summary>
    /// Colour stars are shown with the blocker sprite for their element; every other type uses the
    /// element's own name as the sprite name.
    /// </summary>
    protected void DressMeEditor(TileElementEnum tileInfo)
    {
        if (_tileType == TileTypeEnum.ColorStar)
        {
            string spriteName = TileToBlockerType(tileInfo).ToString();
            GetComponentInChildren<tk2dSprite>().SetSprite(spriteName);
        }
        else
        {
            GetComponentInChildren<tk2dSprite>().SetSprite(tileInfo.ToString());
        }
    }

    /// <summary>
    /// Only the six base elements have a horizontal special sprite; any other element leaves the
    /// sprite unchanged.
    /// </summary>
    protected void DressSpecialHorizontalEditor(TileElementEnum _tileElement)
    {
        switch (_tileElement)
        {
            case TileElementEnum.TileFire:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFireHorizontalSpecial.ToString());
                break;
            case TileElementEnum.TileSun:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileSunHorizontalSpecial.ToString());
                break;
            case TileElementEnum.TileTree:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileTreeHorizontalSpecial.ToString());
                break;
            case TileElementEnum.TileWater:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileWaterHorizontalSpecial.ToString());
                break;
            case TileElementEnum.TileMashroom:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileMashroomHorizontalSpecial.ToString());
                break;
            case TileElementEnum.TileFlower:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFlowerHorizontalSpecial.ToString());
                break;
        }
    }

    /// <summary>
    /// Only the six base elements have a vertical special sprite; any other element leaves the
    /// sprite unchanged.
    /// </summary>
    protected void DressSpecialVerticalEditor(TileElementEnum _tileElement)
    {
        switch (_tileElement)
        {
            case TileElementEnum.TileFire:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFireVerticalSpecial.ToString());
                break;
            case TileElementEnum.TileSun:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileSunVerticalSpecial.ToString());
                break;
            case TileElementEnum.TileTree:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileTreeVerticalSpecial.ToString());
                break;
            case TileElementEnum.TileWater:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileWaterVerticalSpecial.ToString());
                break;
            case TileElementEnum.TileMashroom:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileMashroomVerticalSpecial.ToString());
                break;
            case TileElementEnum.TileFlower:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFlowerVerticalSpecial.ToString());
                break;
        }
    }

    /// <summary>
    /// Only the six base elements have a T special sprite; any other element leaves the sprite
    /// unchanged.
    /// </summary>
    protected void DressSpecialTEditor(TileElementEnum _tileElement)
    {
        switch (_tileElement)
        {
            case TileElementEnum.TileFire:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFireTSpecial.ToString());
                break;
            case TileElementEnum.TileSun:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileSunTSpecial.ToString());
                break;
            case TileElementEnum.TileTree:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileTreeTSpecial.ToString());
                break;
            case TileElementEnum.TileWater:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileWaterTSpecial.ToString());
                break;
            case TileElementEnum.TileMashroom:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileMashroomTSpecial.ToString());
                break;
            case TileElementEnum.TileFlower:
                GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.TileFlowerTSpecial.ToString());
                break;
        }
    }

    protected void DressSpecialFiveEditor()
    {
        GetComponentInChildren<tk2dSprite>().SetSprite(TileElementEnum.RainbowPotion.ToString());
    }

    /// <summary>
    /// Any element other than the six base ones falls back to StartFire.
    /// </summary>
    public BlockerElementEnum TileToBlockerType(TileElementEnum tileElementType)
    {
        BlockerElementEnum blockerElement = BlockerElementEnum.StartFire;
        switch (tileElementType)
        {
            case TileElementEnum.TileFire:
                blockerElement = BlockerElementEnum.StartFire;
                break;
            case TileElementEnum.TileFlower:
                blockerElement = BlockerElementEnum.StartFlower;
                break;
            case TileElementEnum.TileMashroom:
                blockerElement = BlockerElementEnum.StartMashroom;
                break;
            case TileElementEnum.TileSun:
                blockerElement = BlockerElementEnum.StartSun;
                break;
            case TileElementEnum.TileTree:
                blockerElement = BlockerElementEnum.StartTree;
                break;
            case TileElementEnum.TileWater:
                blockerElement = BlockerElementEnum.StartWater;
                break;
            default:
                break;
        }
        return blockerElement;
    }

    /// <summary>
    /// Any element other than the six base ones falls back to TimedBombFire.
    /// </summary>
    public TimeBombElementEnum TileToTimeBombType(TileElementEnum tileElementType)
    {
        TimeBombElementEnum bombElement = TimeBombElementEnum.TimedBombFire;
        switch (tileElementType)
        {
            case TileElementEnum.TileFire:
                bombElement = TimeBombElementEnum.TimedBombFire;
                break;
            case TileElementEnum.TileFlower:
                bombElement = TimeBombElementEnum.TimedBombFlower;
                break;
            case TileElementEnum.TileMashroom:
                bombElement = TimeBombElementEnum.TimedBombMarshroom;
                break;
            case TileElementEnum.TileSun:
                bombElement = TimeBombElementEnum.TimedBombSun;
                break;
            case TileElementEnum.TileTree:
                bombElement = TimeBombElementEnum.TimedBombTree;
                break;
            case TileElementEnum.TileWater:
                bombElement = TimeBombElementEnum.TimedBombWater;
                break;
            default:
                break;
        }
        return bombElement;
    }

    /// <summary>
    /// Uses the tile type's name as the sprite name, which the Spawner, QuickSand and SpiderWeb
    /// editor cases rely on.
    /// </summary>
    protected void DressMeEditor(TileTypeEnum tileInfo)
    {
        GetComponentInChildren<tk2dSprite>().SetSprite(tileInfo.ToString());
    }
    #endregion

    #region Destruct
    /// <summary>
    /// Same as Destruct with null data.
    /// </summary>
    public void Destruct()
    {
        Destruct(null);
    }

    /// <summary>
    /// A caged container receives the tile through OnTileDestroied instead of the tile entering its
    /// destroy state. Otherwise a blocked or newly spawned tile ignores the call.
    /// </summary>
    public void Destruct(TileStateData data)
    {
        TileContainerBase container = GetCurrentContainer();
        if (container != null)
        {
            if (container.isCaged)
                container.OnTileDestroied(this);
            else if (!isBlocked && !newlySpawned)
                GoDestroyState(data);
        }
        else if (!isBlocked && !newlySpawned)
        {
            // With no container under the tile, the same blocked and newly spawned guard applies.
            GoDestroyState(data);
        }
    }

    /// <summary>
    /// Builds fresh data whose sourceTile is the given tile when needTile is true, or this tile
    /// otherwise. Only isBlocked is checked, so unlike Destruct it acts on newly spawned tiles and
    /// does not look at cages.
    /// </summary>
    public void DestructSpecials(TileBehaviour tile, bool needTile)
    {
        TileStateData data = new TileStateData();
        if (needTile)
            data.sourceTile = tile;
        else
            data.sourceTile = this;
        if (!isBlocked)
            GoDestroyState(data);
    }

    /// <summary>
    /// Each of these variants forwards its untyped data to the matching Unspawn blast, which casts
    /// it to TileStateData.
    /// </summary>
    public void DestructT(object data)
    {
        UnspawnT(data);
    }

    public void DestructL(object data)
    {
        UnspawnTileL(data);
    }

    public void DestructHorizontal(object data)
    {
        UnspawnHorizontal(data);
    }

    public void DestructVertical(object data)
    {
        UnspawnVertical(data);
    }

    public void DestructFive(object data)
    {
        UnspawnFive(data);
    }
    #endregion

    #region State switching
    /// <summary>
    /// Every switch in this region forwards to _currentTile, so it acts on whichever per-type
    /// component SetTileRoutine last selected.
    /// </summary>
    public void GoStationaryState()
    {
        GoStationaryState(null);
    }

    public void GoDestroyState(object data)
    {
        _currentTile.GoDestroyState(data);
    }

    public void GoDelayDestroyState()
    {
        _currentTile.GoDelayDestroyState(null);
    }

    public void GoDelayDestroyState(object data)
    {
        _currentTile.GoDelayDestroyState(data);
    }

    public void GoStationaryState(object data)
    {
        _currentTile.GoStationaryState(data);
    }

    public void GoDropState()
    {
        GoDropState(null);
    }

    /// <summary>
    /// Reports false and does nothing when there is no current component or it is already in its
    /// destroy state, so a dying tile is not pulled into a drop.
    /// </summary>
    public bool GoDropState(object data)
    {
        bool dropped = false;
        if (_currentTile != null && !_currentTile.TestDestroyState())
        {
            _currentTile.GoDropState(data);
            dropped = true;
        }
        return dropped;
    }

    public void GoKillState()
    {
        GoKillState(null);
    }

    public void GoKillState(object data)
    {
        _currentTile.GoKillState(data);
    }

    public void GoSlideState(object data)
    {
        _currentTile.GoSlideState(data);
    }

    public void GoMoveState(object data)
    {
        _currentTile.GoMoveState(data);
    }

    public void GoSwitchState(object data)
    {
        _currentTile.GoSwitchState(data);
    }

    public void GoDestroyState()
    {
        GoDestroyState(null);
    }
    #endregion

}
