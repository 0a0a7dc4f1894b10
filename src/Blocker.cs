/*
 * Attaches a blocker to the tile container that a forward ray finds under it, and in Start builds
 * a BlockerBase behaviour chosen by blocker type. The container's tile, blocker and neighbour
 * events are relayed through this component's own events. LateUpdateEvent gives those plain-class
 * behaviours a per-frame hook that runs after Update. Every instance also hears the global simple
 * tap and, in an item-use state, hands the item system the tapped container when it is its own.
 * The editor helpers set the sprite and its z layer without building a behaviour.
 */
using UnityEngine;

public class Blocker : MonoBehaviour
{

    public delegate void tileDestroiedHandler(TileBehaviour destroiedTile);
    public delegate void BlockerDestroiedHandler(Blocker destroiedBlocker);
    public delegate void tileNeighbourDestroiedHandler(Tile destrioedTile);
    public delegate void LateUpdateDelegate();
    /// <summary>
    /// Raised by the private relay handlers below whenever the matching container event fires;
    /// BlockerCage and BlockerCrackedStone subscribe here rather than to the container.
    /// </summary>
    public event tileDestroiedHandler OnTileDestriedEvent;
    public event BlockerDestroiedHandler OnBlockerDestriedEvent;
    public event tileDestroiedHandler OnTileNeighbourDestroiedEvent;
    /// <summary>
    /// Invoked from LateUpdate; behaviours arm a flag during the frame, finish their destruction
    /// here, then remove their own handler.
    /// </summary>
    public event LateUpdateDelegate LateUpdateEvent;

    // flag for indicate if tile is newly converted
    public bool newlyConverted;
    public bool speciallyDestroied;
    public bool isDestroiedByHammer;
    private BoxCollider2D _collider;

    public TileStateMachine stateMachine;

    // current blocker behaviour of this blocker
    [SerializeField]
    private BlockerTypeEnum _blockerType;
    private BlockerElementEnum _blockerElementType;
    private tk2dSprite _blockerSprite;
    private TileContainerBase _currentContainer;

    [SerializeField]
    private int _durability;
    /// <summary>
    /// Behaviour built by InitBlocker; null until one is built, and a new value of blockerType
    /// replaces it.
    /// </summary>
    public BlockerBase _currentBlocker;

    public RayCaster rayCaster;
    private Transform _transform;
    private int _cLayerMask;
    private Vector2 _tileSize;

    /// <summary>
    /// Points just outside each edge of the container, fixed from the blocker's position in Awake;
    /// see InitRayPosition.
    /// </summary>
    private Vector3 _rightOffset;
    private Vector3 _rightRayCastPoint;
    private Vector3 _leftOffset;
    private Vector3 _leftRayCastPoint;
    private Vector3 _upOffset;
    private Vector3 _upRayCastPoint;
    private Vector3 _downOffset;
    private Vector3 _downRayCastPoint;
    private GameObject _selfObject;

    public BlockerTypeEnum blockerType
    {
        set
        {
            // Assigning the current type does nothing, so no second behaviour is built; a new type
            // builds one at once, even before Start.
            if (_blockerType != value)
            {
                _blockerType = value;
                // when update blocker type, update its blocker property
                InitBlocker(_blockerType);
            }
        }
        get
        {
            return _blockerType;
        }
    }

    public BlockerElementEnum blockerElementType
    {
        set { _blockerElementType = value; }
        get { return _blockerElementType; }
    }

    public tk2dSprite blockerSprite
    {
        get { return _blockerSprite; }
    }

    public TileContainerBase currentContainer
    {
        get { return _currentContainer; }
    }

    public int durability
    {
        set { _durability = value; }
        get { return _durability; }
    }

    public Vector2 tileSize
    {
        get { return _tileSize; }
    }

    public GameObject selfObject
    {
        get { return _selfObject; }
    }

    /// <summary>
    /// Every Blocker subscribes to the same global tap, so one tap reaches all blockers and each
    /// one filters by its own container. The container's events, found in Awake, are subscribed
    /// here too, so a blocker enabled again after OnDisable hears them again.
    /// </summary>
    void OnEnable()
    {
        SubscribeTapEvent();
        if (_currentContainer != null)
        {
            _currentContainer.OnTileDestriedEvent += OnTileDestroied;
            _currentContainer.OnBlockerDestriedEvent += OnBlockerDestroied;
            _currentContainer.OnTileNeighbourDestroiedEvent += OnTileNeighbourDestroied;
        }
    }

    /// <summary>
    /// Order matters: rayCaster must be set before GetCurrentContainer, which returns null without
    /// it. The container must be found before OnEnable subscribes to it and before InitRayPosition.
    /// If no container lies under the blocker, InitRayPosition throws.
    /// </summary>
    void Awake()
    {
        _transform = transform;
        _selfObject = gameObject;
        // Container-layer mask reused by every container ray this blocker casts.
        _cLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
        rayCaster = GetComponentInChildren<RayCaster>();
        _collider = _transform.GetComponent<BoxCollider2D>();
		_currentContainer = GetCurrentContainer();
        _blockerSprite = GetComponentInChildren<tk2dSprite>();
        // Untrimmed sprite size times the sprite's scale; for example, bounds of 1.2 by 1.2 at
        // scale 0.5 give a tile size of 0.6 by 0.6.
        _tileSize = new Vector2(
            _blockerSprite.GetCurrentSpriteDef().GetUntrimmedBounds().size.x * _blockerSprite.scale.x,
            _blockerSprite.GetCurrentSpriteDef().GetUntrimmedBounds().size.y * _blockerSprite.scale.y);
        InitRayPosition();
    }

    void Start()
    {
        // Runs after Awake, so currentContainer is already set when the behaviour constructor
        // marks it caged or as an obstacle.
        InitBlocker(_blockerType);

    }

    private void SubscribeTapEvent()
    {
        EasyTouch.On_SimpleTap += OnUseItem;
    }

    private void LateUpdate()
    {
        if (LateUpdateEvent != null)
        {
            LateUpdateEvent();
        }
    }

    private void UnsubscribeTapEvent()
    {
        EasyTouch.On_SimpleTap -= OnUseItem;
    }

    /// <summary>
    /// Runs on every blocker for each tap. The tapped container is found only in the hammer state
    /// or one of the three magic stick states, by a ray from the tap's world point along this
    /// blocker's forward axis. In any other state containerBase stays null and the tap is ignored.
    /// </summary>
    private void OnUseItem(Gesture gesture)
    {
        Vector3 tapWorldPoint = Camera.main.ScreenToWorldPoint(new Vector3(gesture.position.x, gesture.position.y, 0.0f));
        TileContainerBase containerBase = null;
        if (TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHammerItem || TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHorizontalMagicStickItem
            || TileGameManager.Instance.gameStateEnum == GameStateEnum.UseVerticalMagicStickItem || TileGameManager.Instance.gameStateEnum == GameStateEnum.UseCrossMagicStickItem)
        {
            int m_LayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
            RaycastHit2D hit = Physics2D.Raycast(tapWorldPoint, _transform.forward, Mathf.Infinity, m_LayerMask);
            if (hit.collider != null)
            {
                containerBase = hit.transform.GetComponent<TileContainerBase>();
            }
        }

        if (containerBase == null)
        {
            return;
        }

        // The blocker's own container is raycast again rather than read from _currentContainer.
        // Blockers on other containers fail this test, and no item is used while moves are locked
        // or in progress.
        if (containerBase == GetCurrentContainer() && !TileGameManager.Instance.moveLock && !TileGameManager.Instance.inMoveState)
        {
            ItemStateDate itemStateDate = new ItemStateDate();
            itemStateDate.tileContainerBase = GetCurrentContainer();
            itemStateDate.gesture = gesture;
			itemStateDate.useInGame = true;
            if (TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHammerItem)
            {
                // The hammer is used only when the container holds no current tile; with a tile
                // present, this handler does nothing.
                Tile tilebase = itemStateDate.tileContainerBase.GetCurrentTile();
                if (tilebase == null)
                {
                    GameManager.Instance().ItemSystem.UseItem(ItemType.Hammer, itemStateDate);
                }
            }
            else if (TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHorizontalMagicStickItem)
            {

                Tile tilebase = itemStateDate.tileContainerBase.GetCurrentTile();
                // A magic stick needs a tile on the container, and only Normal, DiscolourTile and
                // TimeBonus tiles qualify; any other tile type, or an empty container, is ignored.
                if (tilebase != null)
                {
                    if (tilebase.tileType == TileTypeEnum.Normal || tilebase.tileType == TileTypeEnum.DiscolourTile || tilebase.tileType == TileTypeEnum.TimeBonus)
                    {
                        GameManager.Instance().ItemSystem.UseItem(ItemType.HorizontalMagicStick, itemStateDate);
                    }
                }
            }
            else if (TileGameManager.Instance.gameStateEnum == GameStateEnum.UseVerticalMagicStickItem)
            {
                Tile tilebase = itemStateDate.tileContainerBase.GetCurrentTile();
                if (tilebase != null)
                {
                    if (tilebase.tileType == TileTypeEnum.Normal || tilebase.tileType == TileTypeEnum.DiscolourTile || tilebase.tileType == TileTypeEnum.TimeBonus)
                    {
                        GameManager.Instance().ItemSystem.UseItem(ItemType.VerticalMagicStick, itemStateDate);
                    }
                }
            }
            else if (TileGameManager.Instance.gameStateEnum == GameStateEnum.UseCrossMagicStickItem)
            {

                Tile tilebase = itemStateDate.tileContainerBase.GetCurrentTile();
                if (tilebase != null)
                {
                    if (tilebase.tileType == TileTypeEnum.Normal || tilebase.tileType == TileTypeEnum.DiscolourTile || tilebase.tileType == TileTypeEnum.TimeBonus)
                    {
                        GameManager.Instance().ItemSystem.UseItem(ItemType.CrossMagicStick, itemStateDate);
                    }
                }
            }
        }
    }

    public Vector2 GetTileSize()
    {
        return _tileSize;
    }

    /// <summary>
    /// Each point lies half the container size plus 0.05 out from the blocker's centre, so a ray
    /// from it starts past this container's edge. For a container 1 wide at x 3, the right point is
    /// x 3.55 and the left point is x 2.45. The points are not recomputed if the blocker moves.
    /// </summary>
    private void InitRayPosition()
    {
        _rightOffset = new Vector3(_currentContainer.GetContainerSize().x * 0.5f + 0.05f, 0f, 0f);
        _rightRayCastPoint = _transform.position + _rightOffset;
        _leftOffset = new Vector3(-_currentContainer.GetContainerSize().x * 0.5f - 0.05f, 0f, 0f);
        _leftRayCastPoint = _transform.position + _leftOffset;
        _upOffset = new Vector3(0f, _currentContainer.GetContainerSize().y * 0.5f + 0.05f, 0f);
        _upRayCastPoint = _transform.position + _upOffset;
        _downOffset = new Vector3(0f, -_currentContainer.GetContainerSize().y * 0.5f - 0.05f, 0f);
        _downRayCastPoint = _transform.position + _downOffset;
    }

    /// <summary>
    /// Each constructor subscribes the new behaviour to this blocker's events and marks the
    /// container. ColorStar, and any type with no case, leave _currentBlocker as it was.
    /// </summary>
    private void InitBlocker(BlockerTypeEnum blockerType)
    {

        switch (blockerType)
        {

            case BlockerTypeEnum.Ice:
                _currentBlocker = new BlockerIce(this);
                break;
            case BlockerTypeEnum.HeavyIce:
                _currentBlocker = new BlockerHeavyIce(this);
                break;
            case BlockerTypeEnum.CrackedStone:
                _currentBlocker = new BlockerCrackedStone(this);
                break;
            case BlockerTypeEnum.Stone:
                _currentBlocker = new BlockerStone(this);
                break;
            case BlockerTypeEnum.Cage:
                _currentBlocker = new BlockerCage(this);
                break;
            case BlockerTypeEnum.ColorStar:

                break;
            case BlockerTypeEnum.SpecialStone:
                _currentBlocker = new BlockerSpecialStone(this);
                break;
            case BlockerTypeEnum.EvilEye:
                _currentBlocker = new BlockerEvilEye(this);
                break;
        }
    }

    public void SetNewlyConvert()
    {
        SetNewlyConvertRoutine();
    }

    /// <summary>
    /// The flag stays true for the rest of this frame and is cleared one frame later by the
    /// scheduled task; BlockerCrackedStone ignores neighbour destruction while it is set.
    /// </summary>
    private void SetNewlyConvertRoutine()
    {
        newlyConverted = true;
        ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
        {
            newlyConverted = false;
        });
    }

    /// <summary>
    /// Relays the container event to whichever behaviours subscribed to this blocker; the null
    /// check skips the call when none has.
    /// </summary>
    private void OnTileDestroied(TileBehaviour destroiedTile)
    {
        if (OnTileDestriedEvent != null)
        {
            OnTileDestriedEvent(destroiedTile);
        }
    }

    private void OnBlockerDestroied(Blocker destroiedBlocker)
    {
        if (OnBlockerDestriedEvent != null)
        {
            OnBlockerDestriedEvent(destroiedBlocker);
        }
    }

    private void OnTileNeighbourDestroied(TileBehaviour destroiedTile)
    {
        if (OnTileNeighbourDestroiedEvent != null)
        {
            OnTileNeighbourDestroiedEvent(destroiedTile);
        }
    }

    /// <summary>
    /// Casts a fresh forward ray on each call, so the result follows where the blocker now sits.
    /// Returns null when nothing on the container layer is hit or rayCaster is missing.
    /// </summary>
    public TileContainerBase GetCurrentContainer()
    {
        TileContainerBase containerBase = null;
        if (rayCaster != null)
        {
            RaycastHit2D hit = rayCaster.CastRayForward(_cLayerMask);
            if (hit.collider != null)
            {
                containerBase = hit.collider.GetComponent<TileContainerBase>();
            }
        }
        else
        {
            Debug.LogError("ray caster not inited.");
        }
        return containerBase;
    }

    /// <summary>
    /// Editor path: writes the field directly, bypassing the property, so no behaviour is built.
    /// The sprite is looked up by the enum name of the type.
    /// </summary>
    public void SetEditorBlockerType(BlockerTypeEnum blockerType)
    {
        Debug.Log("set blocker to " + blockerType.ToString());
        _blockerType = blockerType;
        tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
        sprite.SetSprite(blockerType.ToString());
        SetEditorSpriteZ(sprite);
    }

    /// <summary>
    /// This overload names the sprite after the element type, while the z layer still comes from
    /// the blocker type.
    /// </summary>
    public void SetEditorBlockerType(BlockerTypeEnum blockerType, BlockerElementEnum elementType)
    {
        Debug.Log("set blocker to " + blockerType.ToString());
        _blockerType = blockerType;
        _blockerElementType = elementType;
        tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
        sprite.SetSprite(_blockerElementType.ToString());
        SetEditorSpriteZ(sprite);
    }
    /// <summary>
    /// Reads the per-type z values from the TileConfigData on the object tagged GameManager; a type
    /// with no case here gets z 0.
    /// </summary>
    public void SetEditorSpriteZ(tk2dSprite sprite)
    {
        Transform transform = GameObjectUtil.FindTransformWithTag(GameTagEnum.GameManager);
        TileConfigData tileConfigData = transform.GetComponent<TileConfigData>();
        float z = 0f;
        switch (_blockerType)
        {
            case BlockerTypeEnum.Ice:
                z = tileConfigData.blockerIceLayer;
                break;
            case BlockerTypeEnum.HeavyIce:
                z = tileConfigData.blockerHeavyIceLayer;
                break;
            case BlockerTypeEnum.CrackedStone:
                z = tileConfigData.blockerCrackedStoneLayer;
                break;
            case BlockerTypeEnum.Stone:
                z = tileConfigData.blockerStoneLayer;
                break;
            case BlockerTypeEnum.Cage:
                z = tileConfigData.blockerCageLayer;
                break;
            case BlockerTypeEnum.EvilEye:
                z = tileConfigData.blockerChameleonLayer;
                break;
            case BlockerTypeEnum.SpiderWeb:
                z = tileConfigData.blockerSpiderWebLayer;
                break;
            case BlockerTypeEnum.QuickSand:
                z = tileConfigData.blockerQuickSandLayer;
                break;
            case BlockerTypeEnum.ColorStar:
                z = tileConfigData.blockerColorStarLayer;
                break;
            case BlockerTypeEnum.SpecialStone:
                z = tileConfigData.blockerRockLayer;
                break;
        }
        sprite.transform.position = Vector3Helper.ModifyZ(sprite.transform.position, z);
    }

    public void SpawnBlocker(BlockerTypeEnum blockerType)
    {

    }

    // update the ground of the containers above
    public void UpdateContainersGroundUpwards()
    {
        // Collects every container hit within 30 units upward from the point just above this
        // container. Normal, Ceiling and Spawner containers refresh their ground unless they are
        // obstacles. An obstacle is only logged, so containers hit beyond it are still updated.
        RaycastHit2D[] hits = rayCaster.CastRayUpAll(_upRayCastPoint, 30f, _cLayerMask);
        if (hits != null && hits.Length > 0)
        {
            foreach (var hit in hits)
            {
                TileContainerBase container = hit.collider.GetComponent<TileContainerBase>();
                if (container)
                {
                    if (container.containerType == TileContainerTypeEnum.Normal || container.containerType == TileContainerTypeEnum.Ceiling || container.containerType == TileContainerTypeEnum.Spawner)
                    {
                        if (!container.isObstacle)
                        {
                            container.UpdateGroundContainer();
                        }
                        else
                        {
                            Debug.Log("updating ground container, meet obstacle.");
                        }
                    }
                }
                else
                {
                    Debug.LogError("couldn't find container when update upward container's ground.");
                }
            }
        }
    }

    public Transform GetTransform()
    {
        return _transform;
    }

    /// <summary>
    /// True disables the collider so physics rays no longer hit the blocker; false enables it
    /// again. BlockerCrackedStone mutes itself as it breaks.
    /// </summary>
    public void Mute(bool toggle)
    {
        if (toggle)
        {
            _collider.enabled = false;
        }
        else
        {
            _collider.enabled = true;
        }
    }

    /// <summary>
    /// Stones run their own removal and then notify the container. On a caged container only the
    /// container is notified, and the behaviour's Destroy is not called. A type built with no
    /// behaviour (ColorStar, SpiderWeb, QuickSand) does nothing. Throws if no container is found
    /// under the blocker.
    /// </summary>
    public void Destruct()
    {
        TileContainerBase cB = GetCurrentContainer();
        if (_blockerType == BlockerTypeEnum.SpecialStone || _blockerType == BlockerTypeEnum.CrackedStone || _blockerType == BlockerTypeEnum.Stone)
        {
            _currentBlocker.Destroy();
            // The container is told after the stone's own Destroy, which has already scored it and
            // armed its deferred removal.
            cB.OnBlockerDestroied(this);
        }
        else if (cB.isCaged)
        {
            cB.OnBlockerDestroied(this);
        }
        else if (_currentBlocker != null)
        {
            _currentBlocker.Destroy();
        }
    }

    /// <summary>
    /// OnEnable subscribes the tap and the container events again. Removing a handler that is
    /// already gone does nothing, so running both OnDisable and OnDestroy is harmless.
    /// </summary>
    void OnDisable()
    {
        _currentContainer.OnTileDestriedEvent -= OnTileDestroied;
        _currentContainer.OnBlockerDestriedEvent -= OnBlockerDestroied;
        _currentContainer.OnTileNeighbourDestroiedEvent -= OnTileNeighbourDestroied;
        UnsubscribeTapEvent();
    }

    void OnDestroy()
    {
        _currentContainer.OnTileDestriedEvent -= OnTileDestroied;
        _currentContainer.OnBlockerDestriedEvent -= OnBlockerDestroied;
        _currentContainer.OnTileNeighbourDestroiedEvent -= OnTileNeighbourDestroied;
        UnsubscribeTapEvent();
    }
}
