/*
 * Abstract base for a board tile's behaviour: it holds the Tile it drives, one field per state its
 * state machine can enter, and the element and item kinds that pick the tile's sprite. Setting
 * tileElemntType or itemTypeBase passes the new value to the sprite through the protected setters,
 * and Update re-applies the element read from the Tile on each call. Subclasses supply InitTile,
 * InitStates and the Go…State transitions.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

    public abstract class TileBase
    {
        //tile变量
        public Tile _tile;

        //tile各个状态
        public TileStateMachine stateMachine;
        public TileStationaryState tileStationaryState;
        public SpiderStationaryState spiderStationaryState;
        public TileDropState dropState;
        public TileSlideState slideState;
        public TileMoveState moveState;
        public SpiderMoveState spiderMoveState;
        public TileSwitchState switchState;
        public SpiderSwitchState spiderSwitchState;
        public TileDestroyState destroyState;
        public TileKillState killState;
        public TileDelayDestroyState delayDestroyState;
        public TileVerticalSpecialDestroyState verticalSpecialDestroyState;
        public TileEmptyState tileEmptyState;
        public SpiderDestroyState spiderDestroyState;
        public TileSpawnerStationaryState spawnerStationaryState;
        public TileBlockerStationaryState tileBlockerStationaryState;
        public TileHorizontalSpecialDestroyState horizontalSpecialDestroyState;
		public TileTDestroyState tileTDestroyState;
		public TileFiveMoveState tileFiveMoveState;
		public TileFiveSwitchState tileFiveSwitchState;
		public TileFiveDestroyState tileFiveDestroyState;
		public ColorStarDestroyState colorStarDestroyState;
		public QuickSandDestroyState quickSandDestroyState;
		public QuickSandStationaryState quickSandStationaryState;
        public TileItemStationaryState tileItemStationaryState;
        public TileItemMoveState tileItemMoveState;
        public TileItemSwitchState tileItemSwitchState;
        public TileItemDestroyState tileItemDestroyState;

        //父亲伙伴
        public GameObject _parObject;
        /// <summary>
        /// Serialized so a value set in the editor is kept, defaulting to None.
        /// </summary>
        [SerializeField]
        private TileElementEnum _tileElemntType = TileElementEnum.None;
        private ItemTypeEnum _itemTypeBase = ItemTypeEnum.None;
        public TileElementEnum tileElemntType
        {
            get{return _tileElemntType;}
            // A MatchFive tile always stores None, whatever is assigned. SpiderWeb and Item tiles
            // store the value but keep their sprite.
            set
			{
				if (_tile.tileType == TileTypeEnum.MatchFive)
				{
					_tileElemntType = TileElementEnum.None;
				}
				else
				{
	                _tileElemntType = value;
	                if (_tile.tileType != TileTypeEnum.SpiderWeb && _tile.tileType != TileTypeEnum.Item)
	                {
	                    SetTileElementType(_tileElemntType);
	                }	
				}

			}
        }
        public ItemTypeEnum itemTypeBase
        {
            get{return _itemTypeBase;}
            set
            {
                _itemTypeBase = value;
                SetTileItemType(_itemTypeBase);
            }
        }
        public virtual bool TestDropState()
        {
            bool temp = false;
            // This is a reference comparison, so dropState must be the same instance the state
            // machine was given.
            if (stateMachine.currentState == this.dropState)
            {
                temp = true;
            }
            return temp;
        }
        public virtual void Update()
        {
            // Reads _tile.tileElementType, not the backing field here, so the sprite follows the
            // Tile even if the two values differ.
            SetTileElementType(_tile.tileElementType);
        }
		public virtual void Refresh()
		{}
		public virtual void ResetWhenConvert()
		{}
        protected virtual void SetTileElementType(TileElementEnum elementType)
        {
			// The sprite name is the enum member's name. None, and ColorStar, QuickSand and
			// SpiderWeb tiles, leave the sprite unchanged, while TimeBomb tiles go to the next
			// branch.
			if (_tile.tileType != TileTypeEnum.ColorStar && elementType != TileElementEnum.None && _tile.tileType!= TileTypeEnum.QuickSand && _tile.tileType != TileTypeEnum.SpiderWeb && _tile.tileType != TileTypeEnum.TimeBomb)
            {
                _tile.tileSprite.SetSprite(elementType.ToString());
            }
            else if (_tile.tileType == TileTypeEnum.TimeBomb)
            {
                // The returned time-bomb kind is discarded here; only SetTileItemType uses it as a
                // sprite name.
                _tile.TileToTimeBombType(elementType);
            }
        }

        /// <summary>
        /// Sets the sprite by raw name, with no tile-type checks.
        /// </summary>
        protected virtual void SetTileElementType(string elementType)
        {
            _tile.tileSprite.SetSprite(elementType);
        }
        protected virtual void SetTileItemType(ItemTypeEnum itemType)
        {

            // A TimeBomb tile ignores itemType and shows the time-bomb kind derived from its
            // current element.
            if(_tile.tileType == TileTypeEnum.TimeBomb)
            {
                _tile.tileSprite.SetSprite(_tile.TileToTimeBombType(_tile.tileElementType).ToString());
            }
            else if (_tile.tileType == TileTypeEnum.Item)
            {
                _tile.tileSprite.SetSprite(itemType.ToString());
                // After an Item tile's sprite changes, its current tile is refreshed.
                _tile.currentTile.Refresh();
            }
            else
            {
                _tile.tileSprite.SetSprite(itemType.ToString());
            }
        }
        public virtual bool TestSlideState()
        {
            bool temp = false;
            // Like TestDropState, this matches only the exact slideState instance.
            if (stateMachine.currentState == this.slideState)
            {
                temp = true;
            }
            return temp;
        }
        /// <summary>
        /// Subclasses must create the tile and fill the state fields and stateMachine, since every
        /// check and transition depends on them.
        /// </summary>
        protected abstract void InitTile();
        protected abstract void InitStates();
        public abstract bool TestStationaryState();
        public abstract bool TestDestroyState();
        /// <summary>
        /// The data argument is untyped, and each subclass decides what it carries.
        /// </summary>
        public abstract void GoStationaryState(System.Object data);
        public abstract void GoDropState(System.Object data);
        public abstract void GoSlideState(System.Object data);
        public abstract void GoMoveState(System.Object data);
        public abstract void GoSwitchState(System.Object data);
        public abstract void GoDestroyState(System.Object data);
        public abstract void GoKillState(System.Object data);
        public abstract void GoDelayDestroyState(System.Object data);
    }
