/*
 * Keeps one shared library, created on first use, that loads prefabs through GameObjectUtil and
 * registers each with ObjectPoolManager under a fixed pool size. It then hands out pooled object
 * lists or the prefab Transforms. InitObjectPool must run before the list getters: the normal
 * tile, blocker and item getters dereference their prefab fields directly. The discolour, time
 * bonus and time bomb prefabs are only loaded when ConditionConfig lists that tile type. Otherwise
 * their fields stay null. Clear drops the references and the shared instance together.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetLibrary
{
    private Transform _tilePrefab;
    private Transform _disColourTilePrefab;
    private Transform _timeBonusTimePrefab;
    private Transform _timeBombTimePrefab;

    private Transform _tileBlockerPrefab;

    private Transform _itemPrefab;

    /// <summary>
    /// Actor prefabs. The princess and witch are pooled with one object each and returned by
    /// GetHamsterPrefab and GetEvilnessPrefab.
    /// </summary>
    private Transform _princess;
    private Transform _witch;
    private Transform _dog;

    public AssetLibrary() { }

    private static AssetLibrary _instance = null;

    /// <summary>
    /// AssetLibraryインスタンスを取得します。
    /// </summary>
    internal static AssetLibrary Instance
    {
        // Builds the library lazily, both on first access and again after Clear has set _instance
        // back to null.
        get
        {
            if ( _instance == null )
            {
                _instance = new AssetLibrary();
            }
            return _instance;
        }
    }

    /// <summary>
    /// オブジェクトプール用のオブジェクトをロード・作成します。
    /// </summary>
    public void InitObjectPool()
    {
        // Pool sizes are 100 for normal tiles, 50 for each special tile type, 80 for blockers, 10
        // for items and 1 per actor.
        _tilePrefab = GameObjectUtil.LoadGameObject("Tiles/Tile");
        ObjectPoolManager.New( _tilePrefab, 100 );
        // Each special tile type gets a pool only if the level's tile colour config includes it.
        // When it is absent, the field stays null and GetTilePrefab returns null for that type.
        if (ConditionConfig.Instance.IsSpecialTileInTileColorConfig(TileTypeEnum.DiscolourTile))
        {
            _disColourTilePrefab = GameObjectUtil.LoadGameObject( "Tiles/TileDisColourTile" );
            ObjectPoolManager.New(_disColourTilePrefab, 50);
        }
        if (ConditionConfig.Instance.IsSpecialTileInTileColorConfig(TileTypeEnum.TimeBonus))
        {
            _timeBonusTimePrefab = GameObjectUtil.LoadGameObject("Tiles/TimeBonus");
            ObjectPoolManager.New(_timeBonusTimePrefab, 50);
        }
        if (ConditionConfig.Instance.IsSpecialTileInTileColorConfig(TileTypeEnum.TimeBomb))
        {
            _timeBombTimePrefab = GameObjectUtil.LoadGameObject("Tiles/TimeBomb");
            ObjectPoolManager.New(_timeBombTimePrefab, 50);
        }

        _tileBlockerPrefab = GameObjectUtil.LoadGameObject( "Blockers/TileBlocker" );
        ObjectPoolManager.New( _tileBlockerPrefab, 80 );


        _itemPrefab = GameObjectUtil.LoadGameObject( "Tiles/Item" );
        ObjectPoolManager.New( _itemPrefab, 10 );

        _princess = GameObjectUtil.LoadGameObject("Actors/Princess");
        ObjectPoolManager.New(_princess, 1);

        _witch = GameObjectUtil.LoadGameObject("Actors/Witch");
        ObjectPoolManager.New(_witch, 1);


        LoadItemsPrefabs();
    }

    /// <summary>
    /// Throws if called before InitObjectPool or after Clear, because _tilePrefab is null then.
    /// </summary>
    public List<GameObject> GetTileList()
    {
        return ObjectPoolManager.GetList( _tilePrefab.gameObject );
    }
    public List<GameObject> GetDisColourTileList()
    {
        // When the discolour prefab was never loaded, GetList receives null instead of a prefab
        // object. The two getters below follow the same rule.
        return ObjectPoolManager.GetList( _disColourTilePrefab == null ? null : _disColourTilePrefab.gameObject );
    }
    public List<GameObject> GetTimeBonusTileList()
    {
        return ObjectPoolManager.GetList(_timeBonusTimePrefab == null ? null: _timeBonusTimePrefab.gameObject);
    }
    public List<GameObject> GetTimeBombTileList()
    {
        return ObjectPoolManager.GetList(_timeBombTimePrefab == null ? null : _timeBombTimePrefab.gameObject);
    }

    public List<GameObject> GetItemList()
    {
        return ObjectPoolManager.GetList( _itemPrefab.gameObject);
    }

    public List<GameObject> GetTileBlockerList()
    {
        return ObjectPoolManager.GetList( _tileBlockerPrefab.gameObject );
    }

    /// <summary>
    /// After this call, the next Instance access creates a fresh, unloaded library that needs
    /// InitObjectPool again. Callers still holding the old object keep a library with these fields
    /// set to null.
    /// </summary>
    public void Clear()
    {
        _tilePrefab = null;
        _tileBlockerPrefab = null;
        _itemPrefab = null;
        _princess = null;
        _witch = null;
        _dog = null;
        _instance = null;
    }


    private void LoadItemsPrefabs()
    {
    }

    public Transform GetTilePrefab()
    {
        return _tilePrefab == null ? null : _tilePrefab;
    }

    /// <summary>
    /// Maps a tile type to its prefab. Types not listed here return null, and so do special types
    /// skipped by InitObjectPool.
    /// </summary>
    public Transform GetTilePrefab(TileTypeEnum tType)
    {
        switch (tType)
        {
            case TileTypeEnum.Normal:
                return _tilePrefab;
            case TileTypeEnum.DiscolourTile:
                return _disColourTilePrefab;
            case TileTypeEnum.TimeBonus:
                return _timeBonusTimePrefab;
            case TileTypeEnum.TimeBomb:
                return _timeBombTimePrefab;
            default:
                return null;
        }
    }

    public Transform GetTileBlocker()
    {
        return _tileBlockerPrefab == null ? null : _tileBlockerPrefab;
    }

    public Transform GetItemPrefab()
    {
        return _itemPrefab == null ? null : _itemPrefab;
    }

    public Transform GetValueUpLabelPrefab()
    {
        return null;
    }

    public Transform GetHamsterPrefab()
    {
        return _princess == null ? null : _princess;
    }

    public Transform GetEvilnessPrefab()
    {
        return _witch == null ? null : _witch;
    }

    public Transform GetDogPrefab()
    {
        return _dog == null ? null : _dog;
    }

}
