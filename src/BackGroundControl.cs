/*
 * Builds and drives a vertically scrolling level map. It creates one button per level from config
 * data and places buttons, gift markers, cloud locks and player and friend avatars along paths
 * through PhotoPath. It drags the map camera with touch input, with inertia and a rebound at both
 * ends, and swaps three background tiles as the camera crosses bands. Awake creates the buttons,
 * Start and RefreshMapInBackGround load gifts and friend progress, and UpdateLevelInfo turns touch
 * on and rebuilds the map. WaitToUpdatePos then runs the unlock and move animations as chained
 * timed tasks. Element 0 of _levelList is used as the lowest camera stop and the last element as
 * the highest, so touch handling needs a non-empty list.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * BackGroundControl
 * 用于控制游戏施放内的舞台背景
 * 为父级，统一管理场景内的物体
 */

public class BackGroundControl : MonoBehaviour
{
    //物体的参照
    public PlayerPosInfo _playerSelf;
    /// <summary>
    /// Parent for the level buttons that CreateLevels instantiates.
    /// </summary>
    public Transform _levelParent;
    /// <summary>
    /// Parent for the three background sprites that CreateBGTexture keeps alive at a time.
    /// </summary>
    public Transform _bgParent;
    /// <summary>
    /// Parent for both CloudLock and VirtualCloud instances.
    /// </summary>
    public Transform _cloudsParent;
    /// <summary>
    /// Parent for the gift markers created in ShowLevelGift.
    /// </summary>
    public Transform _giftTran;
    /// <summary>
    /// Parent for the PlayerPosParent groups that hold the own avatar and friend avatars.
    /// </summary>
    public Transform friendParent;
    /// <summary>
    /// One PlayerPosParent per level id that has avatars on it. Lookups compare parsed integers, so
    /// a group with levelID "007" matches the id "7".
    /// </summary>
    private List<PlayerPosParent> _friendPosList;
    /// <summary>
    /// Friend progress list last received through OnShowProgress.
    /// </summary>
    private List<FriendsPosInfo> _infoList;
    
    private Transform _self;
    /// <summary>
    /// Level buttons in config order. InitLevelInfo reads _levelInfoData and _playerLevelData by
    /// the same index, and the scroll code reads element 0 and the last element as the y bounds of
    /// camera travel.
    /// </summary>
    private List<LevelChoose> _levelList;
    /// <summary>
    /// Re-read from ConfigContext in Awake and in UpdatePlayerMapInfo, so changes made to the
    /// config between refreshes are picked up.
    /// </summary>
    private List<LevelInfoData> _levelInfoData;
    private List<PlayerLevelData> _playerLevelData;
    /// <summary>
    /// Map camera found by object name in Awake. Every scroll, background and camera placement
    /// method moves this transform, not Camera.main.
    /// </summary>
    private Transform _cameraTran;
    /// <summary>
    /// Gift markers currently on the map. ClosedGiftPic and ResetLevelGift remove them.
    /// </summary>
    private List<LevelGiftComponent> _giftComponentList;
    /// <summary>
    /// Cloud locks for closed areas, rebuilt on each CreateClouds call.
    /// </summary>
    private List<CloudLock> _cloudsList;

    //摄像机坐标
    private float defaultHeight = 14.79f;//贴图的垂直间距
    /// <summary>
    /// SmoothDamp velocity carried between Update frames while inertia runs.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// World position of the finger at the last accepted swipe sample. Vector3.zero means no sample
    /// yet, and OnSwipe then measures no movement.
    /// </summary>
    private Vector3 _oldV = Vector3.zero;
    /// <summary>
    /// Point that inertia in Update damps the camera toward. Each swipe event shifts it by a capped
    /// step, and taps, touch starts and level clicks reset it to the camera position.
    /// </summary>
    private Vector3 targetPos = new Vector3();
    /// <summary>
    /// Turns finger travel into the targetPos step together with Time.deltaTime. For example, 0.5
    /// units at a 0.0167 s frame gives 0.5 × 200 × 0.0167 ≈ 1.67 units.
    /// </summary>
    private float swipeDelta = 200;
    /// <summary>
    /// Margin from the lowest and highest level inside which a release or an inertia frame triggers
    /// a rebound tween.
    /// </summary>
    private float defaultLength = 2f;
    private float reboundTime = 0.4f;//回到正确视野的时间
    private float dampTime = 0.4f;//移动到点击点的时间

    //背景贴图
    private List<tk2dSprite> _bgGroup;
    /// <summary>
    /// Band index of the tiles now built. It starts at 0 and computed bands start at 1, so the
    /// first CreateBGTexture call always builds tiles.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// True while inertia is running. Only Update acts on it, and any tap, touch start, boundary
    /// hit or OutEasyTouch clears it.
    /// </summary>
    private bool isDump = false;

    /// <summary>
    /// Set to true at the end of CreateFriends. UpdateLevelInfo only re-requests friend photos once
    /// this is true.
    /// </summary>
    private bool _hasGetProgress = false;
    /// <summary>
    /// Set to true only inside the SetPlayerPicture callback, after a picture has arrived and been
    /// applied.
    /// </summary>
    private bool _hasGetPlayerPhoto = false;

    /// <summary>
    /// Every avatar from every friend group, kept so that GetPhotoContinue can request all photos
    /// again.
    /// </summary>
    private List<PlayerPosInfo> _playerPosList = new List<PlayerPosInfo>();
    /// <summary>
    /// Working queue of avatars whose photos are requested. SetNextComponent empties it after each
    /// pass.
    /// </summary>
    private List<PlayerPosInfo> _plaList = new List<PlayerPosInfo>();

    /// <summary>
    /// The cap applies only to the targetPos step in OnSwipe. The direct camera move in the same
    /// handler uses the raw finger distance.
    /// </summary>
    private float dumpMax = 20;//mainCamera每次滑动的最大值

    /// <summary>
    /// Last WindowInfo given to UpdateLevelInfo. UpdatePlayerMapInfo passes it on so
    /// WaitToUpdatePos can branch on its parentPanel.
    /// </summary>
    private WindowInfo _winInfo;

    void Awake()
    {
        // Everything below runs before Start, so Start and any early calls find the lists already
        // allocated.
        _self = this.transform;
        _winInfo = new WindowInfo();
        _bgGroup = new List<tk2dSprite>();
        _levelList = new List<LevelChoose>();
        _cloudsList = new List<CloudLock>();
        _giftComponentList = new List<LevelGiftComponent>();
        _friendPosList = new List<PlayerPosParent>();
        _infoList = new List<FriendsPosInfo>();
        // GameObject.Find returns null when no object has this name, and reading .transform on
        // null then throws, so the scene must contain this camera object.
        _cameraTran = GameObject.Find("tk2dCamera").transform;

        if (_self != null)
        {
            // targetPos begins at this component's own local position, not at the camera's. The
            // first touch start or tap replaces it with the camera position.
            targetPos = _self.localPosition;
        }
        // The config lists must be loaded before CreateLevels, which returns without creating
        // anything when _levelInfoData is null or empty.
        _levelInfoData = ConfigContext.Instance.gameLevelData.levelInfoDataList;
        _playerLevelData = ConfigContext.Instance.gameLevelData.playerLevelDataList;

        CreateLevels();
    }
	// Use this for initialization
	void Start () {
        // Registers this instance with PhotoPath, which all path placement below goes through.
        PhotoPath._instance.GetBackGroundControl(this);

        if (_playerSelf != null)
        {
            // The own avatar carries the connected OpenID. SetFriendPicture skips any avatar with
            // this id.
            _playerSelf.playerID = ConnectionManager.Instance.OpenID;
        }

        ShowLevelGift(ConnectionManager.Instance.levelGiftData);
        SentProgressRequest();
	}

    /// <summary>
    /// Full refresh. It destroys the friend groups and gift markers, then rebuilds clouds, button
    /// states, camera, background and avatars, and loads gifts and friend progress again.
    /// ResetGround has to run first so that AddMeToPlayerPos in the rebuild creates a new group
    /// instead of reusing a destroyed one.
    /// </summary>
    public void RefreshMapInBackGround()
    {
        if (_playerSelf != null)
        {
            _playerSelf.playerID = ConnectionManager.Instance.OpenID;
        }
        ResetGround();

        UpdatePlayerMapInfo();

        ShowLevelGift(ConnectionManager.Instance.levelGiftData);
        SentProgressRequest();
    }

    private void SentProgressRequest()
    {
        // Photos and friend progress are only requested when the device is flagged for Facebook
        // and the Facebook connection succeeded.
        if (TileGameManager.Instance.isFacebookOnPhone && ConnectionManager.Instance.connectFacebookSuc)
        {
            // Clears pending picture requests and asks for the own picture before the friend
            // progress request goes out.
            SetPlayerPicture();

            List<string> friendIds = new List<string>();
            friendIds = SocialPlatformManager.GetInstance().GetInGameFriendsIds();
            // With no in-game friends, no progress request is sent and the friend avatars are left
            // as they are.
            if (friendIds != null && friendIds.Count > 0)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // Friend ids are sent as a single string built by ConvertTool under the key
                // "f_openids".
                dictionary.Add("f_openids", ConvertTool.GetListStringToString(friendIds));
                ConnectionManager.Instance.SentFriendProgressRequest(dictionary);
            }
        }
    }

    /// <summary>
    /// Creates a marker for each passed level that has an entry in the gift dictionary. It skips
    /// levels listed in levelpackageIds and records the remaining ids in
    /// TileGameManager.giftLevelIds. It does not remove existing markers, so repeated calls need
    /// ResetLevelGift in between.
    /// </summary>
    private void ShowLevelGift(LevelGiftData _data)
    {
        // This early return happens before giftLevelIds is cleared, so an empty gift dictionary
        // leaves the previous ids in place.
        if (_data.giftDic == null || _data.giftDic.Count <= 0) return;

        TileGameManager.Instance.giftLevelIds.Clear();

        List<string> _ids = new List<string>();

        List<string> _curLevelID = ConfigContext.Instance.GetPassedLevelIds();
        // If no level is passed, the method returns with giftLevelIds already cleared and no
        // markers created.
        if (_curLevelID == null || _curLevelID.Count <= 0) return;

        foreach (string _str in _curLevelID)
        {
            foreach (KeyValuePair<string, object> kvp in _data.giftDic)
            {
                // Passed ids are compared after a round-trip through int, so "005" matches the
                // dictionary key "5". Keys are unique, so each passed id is added at most once.
                // The padded form is what gets stored.
                if (int.Parse(_str).ToString() == kvp.Key)
                {
                    _ids.Add(_str);
                }
            }
        }

        // When levelpackageIds has entries, only ids not found in it get a marker. Otherwise every
        // matched id gets one.
        if (_data.levelpackageIds != null && _data.levelpackageIds.Count > 0)
        {
            foreach (string _id in _ids)
            {
                bool has = false;
                foreach (string _level in _data.levelpackageIds)
                {
                    // Same unpadded comparison, so "005" matches "5" in levelpackageIds.
                    if (int.Parse(_id).ToString() == _level)
                    {
                        has = true;
                    }
                }

                if (!has)
                {
                    // Only ids that get a marker in this branch go into the shared list that
                    // WaitToUpdatePos and ClosedGiftPic check.
                    TileGameManager.Instance.giftLevelIds.Add(_id);

                    Transform loadObj = GameObjectUtil.LoadGameObject("Component/LevelGiftComponent");
                    LevelGiftComponent giftComponent = GameObjectUtil.InstantiateObject(loadObj).GetComponent<LevelGiftComponent>();
                    giftComponent.transform.parent = _giftTran;
                    giftComponent.id = _id;
                    _giftComponentList.Add(giftComponent);

                    // Placed at the level's path percent. GetLevelPercent returns 0 for an unknown
                    // id, which puts the marker at the start of the path.
                    PhotoPath._instance.SetTransformPos(giftComponent.transform, GetLevelPercent(_id), _id);
                    // The marker starts stretched to (1, 1.15) and ping-pongs toward (1.1, 1) over
                    // 0.7 s, which gives a squash-and-stretch loop.
                    giftComponent.transform.localScale = new Vector3(1f, 1.15f, 1f);
                    LeanTween.scaleY(giftComponent.gameObject, 1f, 0.7f).setEase(CurveLibrary.Instance.curve02).setLoopPingPong();
                    LeanTween.scaleX(giftComponent.gameObject, 1.1f, 0.7f).setEase(CurveLibrary.Instance.curve02).setLoopPingPong();
                }
            }
        }
        else
        {
            // With no levelpackageIds, every matched id is recorded and gets a marker.
            TileGameManager.Instance.giftLevelIds.AddRange(_ids);

            foreach (string _id in _ids)
            {
                Transform loadObj = GameObjectUtil.LoadGameObject("Component/LevelGiftComponent");
                LevelGiftComponent giftComponent = GameObjectUtil.InstantiateObject(loadObj).GetComponent<LevelGiftComponent>();
                giftComponent.transform.parent = _giftTran;
                giftComponent.id = _id;
                _giftComponentList.Add(giftComponent);

                PhotoPath._instance.SetTransformPos(giftComponent.transform, GetLevelPercent(_id), _id);
                // This branch starts at (1.1, 1) and ping-pongs toward (1, 1.1) over 0.9 s, the
                // reverse of the other branch's motion.
                giftComponent.transform.localScale = new Vector3(1.1f, 1f, 1f);
                LeanTween.scaleY(giftComponent.gameObject, 1.1f, 0.9f).setEase(CurveLibrary.Instance.curve02).setLoopPingPong();
                LeanTween.scaleX(giftComponent.gameObject, 1f, 0.9f).setEase(CurveLibrary.Instance.curve02).setLoopPingPong();
            }
        }
    }

    /// <summary>
    /// Handler for friend progress data. The object must be a List&lt;FriendsPosInfo&gt;, since the
    /// cast throws InvalidCastException for any other type. A null or empty list leaves the current
    /// friends untouched.
    /// </summary>
    public void OnShowProgress(object _obj)
    {
        List<FriendsPosInfo> _infos = new List<FriendsPosInfo>();
        if (_obj != null)
        {
            _infos = (List<FriendsPosInfo>)_obj;
        }
        if (_infos == null || _infos.Count <= 0) return;
        // Empties the previous list object before the field is pointed at the new one, so any
        // other holder of the old list sees it empty.
        _infoList.Clear();

        _infoList = _infos;
        CreateFriends(_infoList);
    }

    #region 控制地图滚动
    /// <summary>
    /// Makes buttons and lock clouds clickable and attaches the scroll handlers. C# events keep
    /// duplicate subscriptions, so each call has to be balanced by OutEasyTouch to keep each
    /// handler attached once.
    /// </summary>
    public void InEasyTouch()
    {
        LevelChooseEnable(true);
        CloudLockEnable(true);
        EasyTouch.On_SimpleTap += SimpleTap;
        // Plain touch events are routed to the same handlers as swipes, so a slow drag that
        // EasyTouch does not report as a swipe still moves the map.
        EasyTouch.On_TouchDown += OnSwipe;
        EasyTouch.On_TouchStart += OnSwipeStart;
        EasyTouch.On_TouchUp += OnSwipeEnd;

        EasyTouch.On_Swipe += OnSwipe;
        EasyTouch.On_SwipeStart += OnSwipeStart;
        EasyTouch.On_SwipeEnd += OnSwipeEnd;
    }
    
    public void OutEasyTouch()
    {
        // Stops inertia before the handlers are detached, so Update does not keep moving the
        // camera while input is off.
        isDump = false;
        LevelChooseEnable(false);
        CloudLockEnable(false);
        EasyTouch.On_SimpleTap -= SimpleTap;
        EasyTouch.On_TouchDown -= OnSwipe;
        EasyTouch.On_TouchStart -= OnSwipeStart;        
        EasyTouch.On_TouchUp -= OnSwipeEnd;
        
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_SwipeStart -= OnSwipeStart;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
    }

    /// <summary>
    /// Entry point each time the map is shown. It stores the WindowInfo, turns touch on and
    /// refreshes photos. It rebuilds the map only when the caller is BasePanel, and it refreshes
    /// lock clouds in all cases.
    /// </summary>
    public void UpdateLevelInfo(WindowInfo info)
    {
        _winInfo = info;
        InEasyTouch();

        if (TileGameManager.Instance.isFacebookOnPhone && ConnectionManager.Instance.connectFacebookSuc)
        {
            // On the first pass the own picture is requested. Friend photos follow only if friend
            // progress has already been loaded.
            if (!_hasGetPlayerPhoto)
            {
                SetPlayerPicture();
                if (_hasGetProgress)
                {
                    GetPhotoContinue();
                }
            }
            else
            {
                if (_hasGetProgress)
                {
                    // The own picture is already set, so only the pending requests are cleared
                    // before friend photos are requested again.
                    ConnectionCenter.GetInstance().ClearPicRequestList();
                    GetPhotoContinue();
                }
            }
        }

        // Only a return from BasePanel rebuilds clouds, button states, camera position and the
        // unlock sequence, and adds the virtual cloud.
        if (info.parentPanel == UIPanelEnum.BasePanel)
        {
            UpdatePlayerMapInfo();
            CreateVirtualCloud();
        }

        OnRefreshAreaKey();
    }

    /// <summary>
    /// For each cloud that shows a lock, it refreshes the key display when Facebook is connected,
    /// and it plays the shake animation in every case.
    /// </summary>
    public void OnRefreshAreaKey()
    {
        if (_cloudsList != null && _cloudsList.Count > 0)
        {
            foreach (CloudLock _item in _cloudsList)
            {
                if (_item.showLock)
                {
                    if (ConnectionManager.Instance.connectFacebookSuc)
                    {
                        _item.RefreshKeyShow();
                    }

                    _item.PlayShakeAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the map from current config. It creates clouds, binds each button to its data,
    /// positions the camera and the background, and then either shows the clearance panel or hands
    /// over to WaitToUpdatePos.
    /// </summary>
    private void UpdatePlayerMapInfo()
    {
        _levelInfoData = ConfigContext.Instance.gameLevelData.levelInfoDataList;
        _playerLevelData = ConfigContext.Instance.gameLevelData.playerLevelDataList;

        CreateClouds();

        //create levelChoose
        InitLevelInfo();
        //init camera pos
        if (ConfigContext.Instance.gameLevelData.oldPassedID != ConfigContext.Instance.gameLevelData.newID)
        {
            // A newly passed level differs from the previous one, so the camera is set at the
            // level being played, in moving mode.
            SetCameraPosByLevel(ConfigContext.Instance.gameLevelData.curPlayID, true);
        }
        else
        {
            // With equal ids, the camera goes to the level being played if it lies more than one
            // level below the last passed one. For example, playing "003" with oldPassedID "010"
            // gives 4 < 10. Otherwise the camera goes to newID without moving mode, which uses the
            // fixed y of -9 when that level sits below 0.
            if (int.Parse(ConfigContext.Instance.gameLevelData.curPlayID) + 1 < int.Parse(ConfigContext.Instance.gameLevelData.oldPassedID))
            {
                SetCameraPosByLevel(ConfigContext.Instance.gameLevelData.curPlayID, true);
            }
            else
            {
                SetCameraPosByLevel(ConfigContext.Instance.gameLevelData.newID, false);
            }
        }

        // Backgrounds are built after the camera is placed, because the tile band comes from the
        // camera's y.
        CreateBGTexture();

        // When the current level, the played level and the last passed level all equal idCount
        // (the final level) on a new start, touch is turned off, and after 1 s the map buttons are
        // hidden, the clearance panel opens and isNewStart is cleared.
        if (int.Parse(TileGameManager.Instance.currentID) == TileGameManager.Instance.idCount && 
            int.Parse(ConfigContext.Instance.gameLevelData.curPlayID) == TileGameManager.Instance.idCount && 
            int.Parse(ConfigContext.Instance.gameLevelData.oldPassedID) == TileGameManager.Instance.idCount &&
            TileGameManager.Instance.isNewStart)
        {
            OutEasyTouch();
            ScheduledTaskManager.main.WaitFor(1.0f).Then(() =>
            {
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUnShowMapButtons, null);
                PanelController.DisplayPanel(UIPanelEnum.ClearancePanel);
                TileGameManager.Instance.isNewStart = false;
            });
        }
        else
        {
            WaitToUpdatePos(_winInfo);
        }
    }

    /// <summary>
    /// Places the own avatar and plays the unlock sequence. If no new level is pending, the avatar
    /// sits on oldPassedID and only input locking and panel timing run. Otherwise the avatar starts
    /// on the level before newID, newID's lock is opened after 1.8 s, and the avatar walks there
    /// 0.5 s later.
    /// </summary>
    private void WaitToUpdatePos(WindowInfo info)
    {
        if (ConfigContext.Instance.gameLevelData.oldPassedID == ConfigContext.Instance.gameLevelData.newID)//碰巧同一id
        {
            AddMeToPlayerPos(ConfigContext.Instance.gameLevelData.oldPassedID);
            // On a new start away from the final level, input is locked and LevelInfoPanel opens
            // after 2 s plus WaitToOpenPanel's 1 s.
            if (TileGameManager.Instance.isNewStart && int.Parse(TileGameManager.Instance.currentID) != TileGameManager.Instance.idCount &&
                int.Parse(ConfigContext.Instance.gameLevelData.curPlayID) != TileGameManager.Instance.idCount)
            {
                OutEasyTouch();
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, false);
                ScheduledTaskManager.main.WaitFor(2f).Then(() => 
                {
                    //wait 2s
                    WaitToOpenPanel(1f);
                });
            }
            else
            {
                // On a return from a game, input is locked for 2 s and then restored, and
                // isBackFromGame is cleared at once.
                if (TileGameManager.Instance.isBackFromGame)
                {
                    TileGameManager.Instance.isBackFromGame = false;
                    OutEasyTouch();
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, false);
                    ScheduledTaskManager.main.WaitFor(2f).Then(() =>
                    {
                        InEasyTouch();
                        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, true);
                    });
                }
            }
        }
        else
        {
            string preID = ConfigContext.Instance.GetPreIDByID(ConfigContext.Instance.gameLevelData.newID);
            // The avatar is first placed on the level before newID, so UpdatePos can later walk it
            // forward to newID.
            AddMeToPlayerPos(preID);

            if (TileGameManager.Instance.isNewStart)
            {
                OutEasyTouch();
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, false);

                // On a new start where currentID has open value 1 and newID has open value 0,
                // LevelInfoPanel opens after 3 s and the method returns without any unlock or move
                // animation.
                if (ConfigContext.Instance.GetOpenValueByID(TileGameManager.Instance.currentID) == 1 &&
                    ConfigContext.Instance.GetOpenValueByID(ConfigContext.Instance.gameLevelData.newID) == 0)
                {
                    ScheduledTaskManager.main.WaitFor(2f).Then(() =>
                    {
                        //wait 2s
                        WaitToOpenPanel(1f);
                    });
                    return;
                }
            }
            else
            {
                // When not on a new start, a newly reached level that has a pending gift sets
                // sentToMap and curGiftLevelId and requests its level package using the unpadded
                // id.
                foreach (string _id in TileGameManager.Instance.giftLevelIds)
                {
                    if (_id == ConfigContext.Instance.gameLevelData.newID)
                    {
                        TileGameManager.Instance.sentToMap = true;
                        TileGameManager.Instance.curGiftLevelId = _id;

                        string _str = int.Parse(_id).ToString();
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("level", _str);
                        ConnectionManager.Instance.SentLevelpackageRequest(dictionary);
                    }
                }
            }

            // If newID's open value is 0, no unlock animation runs. Input comes back at once on a
            // new start, or after 2 s on a return from a game.
            if (ConfigContext.Instance.GetOpenValueByID(ConfigContext.Instance.gameLevelData.newID) == 0)
            {
                // next level not open
                if (TileGameManager.Instance.isNewStart)
                {
                    TileGameManager.Instance.isNewStart = false;
                    InEasyTouch();
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, true);
                }
                else if (TileGameManager.Instance.isBackFromGame)
                {
                    TileGameManager.Instance.isBackFromGame = false;
                    OutEasyTouch();
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, false);
                    ScheduledTaskManager.main.WaitFor(2f).Then(() =>
                    {
                        InEasyTouch();
                        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, true);
                    });
                }
                return;
            }

            // The same 2 s input lock applies on a return from a game when the unlock animation
            // does run.
            if (!TileGameManager.Instance.isNewStart && TileGameManager.Instance.isBackFromGame)
            {
                TileGameManager.Instance.isBackFromGame = false;
                OutEasyTouch();
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, false);
                ScheduledTaskManager.main.WaitFor(2f).Then(() =>
                {
                    InEasyTouch();
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, true);
                });
            }
            

            // This value is 0 in both branches, so the wait before unlocking is 1.8 s whichever
            // panel called.
            float _delayTime2 = 0f;
            if (info.parentPanel == UIPanelEnum.BuyAreaPanel)
            {
                _delayTime2 = 0f;
            }
            else
            {
                // Except when called from BuyAreaPanel (as OpenLockCloud does), the previous
                // level's stars are hidden and shown again 1.6 s later, just before the lock
                // opens.
                LevelChoose _choose = GetLevelByID(preID);
                _choose.StarEnable(false);
                WaitToOpenStar(_choose, 1.6f);
            }

            // The lock is shown on the new level's button so that OpenTheLevelLock has something
            // to hide.
            if (GetLevelByID(ConfigContext.Instance.gameLevelData.newID) != null)
            {
                LevelChoose _choose = GetLevelByID(ConfigContext.Instance.gameLevelData.newID);
                _choose.showLock = true;
            }

            // Timeline: at 1.8 s the lock opens, at 2.3 s the avatar starts walking, and on a new
            // start the panel opens after the walk time plus 0.5 s. For example, a walk of 1.2 s
            // opens the panel about 4.0 s after this call.
            ScheduledTaskManager.main.WaitFor(1.8f - _delayTime2).Then(() =>
            {
                OpenTheLevelLock();

                ScheduledTaskManager.main.WaitFor(0.5f).Then(() =>
                {
                    float _delay = UpdatePos();
                    if (TileGameManager.Instance.isNewStart)
                    {
                        WaitToOpenPanel(_delay + 0.5f);
                    }
                });
            });
        }
    }

    /// <summary>
    /// Marks newID visible and unlocked in the saved player data, then hides the lock on its
    /// button.
    /// </summary>
    private void OpenTheLevelLock()
    {
        PlayerLevelData _data = new PlayerLevelData();
        _data = ConfigContext.Instance.GetPlayerInfoByID(ConfigContext.Instance.gameLevelData.newID);
        _data.visiable = true;
        _data.locked = false;
        ConfigContext.Instance.SavePlayerInfo(_data);
        LevelChoose _choose = GetLevelByID(ConfigContext.Instance.gameLevelData.newID);
        // The unlocked state is saved before the lock is hidden on the button, where the level has one.
        if (_choose != null) _choose.showLock = false;
    }

    /// <summary>
    /// Walks the own avatar to newID and records newID as oldPassedID. The next UpdatePlayerMapInfo
    /// therefore takes the equal-id branch instead of replaying the unlock.
    /// </summary>
    private float UpdatePos()
    {
        float _delay = UpdateSelfPos(ConfigContext.Instance.gameLevelData.newID);
        ConfigContext.Instance.gameLevelData.oldPassedID = ConfigContext.Instance.gameLevelData.newID;
        return _delay;
    }

    /// <summary>
    /// After the delay, LevelInfoPanel opens for currentID, map buttons are re-enabled and then
    /// hidden, and isNewStart is cleared. The lambda's local _winInfo hides the field of the same
    /// name.
    /// </summary>
    private void WaitToOpenPanel(float delay = 0f)
    {
        ScheduledTaskManager.main.WaitFor(delay).Then(() =>
        {
            WindowInfo _winInfo = new WindowInfo();
            _winInfo.parentPanel = UIPanelEnum.MapPanel;
            _winInfo.id = TileGameManager.Instance.currentID;

            TileGameManager.Instance.isNewStart = false;
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnButtonEnable, true);
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUnShowMapButtons, null);
            PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, _winInfo);
            
        });
    }

    /// <summary>
    /// Shows the button's stars again after the delay. The button reference is captured when the
    /// call is made.
    /// </summary>
    private void WaitToOpenStar(LevelChoose _choose, float delay = 0f)
    {
        ScheduledTaskManager.main.WaitFor(delay).Then(() =>
        {
            _choose.StarEnable(true);
        });
    }

    /// <summary>
    /// Runs only while inertia is active. The camera's y is kept between the lowest and the highest
    /// button.
    /// </summary>
    void Update()
    {
        if (isDump)
        {
            // Near the bottom, inertia stops and the camera tweens to the lowest level's y plus
            // defaultLength. For example, with the lowest level at -10 and a margin of 2, a camera
            // at -9 tweens to -8 over 0.4 s.
            if (_cameraTran.localPosition.y <= _levelList[0].transform.localPosition.y + defaultLength)//低于最低点
            {
                isDump = false;
                //回弹
                LeanTween.moveLocalY(_cameraTran.gameObject, _levelList[0].transform.localPosition.y + defaultLength, reboundTime).setEase(LeanTweenType.linear);
            }
            else if (_cameraTran.localPosition.y >= _levelList[_levelList.Count - 1].transform.localPosition.y - defaultLength)//高于最高点
            {
                isDump = false;
                //回弹
                LeanTween.moveLocalY(_cameraTran.gameObject, _levelList[_levelList.Count - 1].transform.localPosition.y - defaultLength, reboundTime).setEase(LeanTweenType.linear);
            }

            // Checked again because either rebound branch above may have cleared the flag during
            // this frame.
            if (isDump)
            {
                CreateBGTexture();
                //惯性移动
                Vector3 _next = Vector3.SmoothDamp(_cameraTran.localPosition, targetPos, ref velocity, dampTime);
                // A damped step that would pass an end level instead puts the camera exactly on
                // that level's y and keeps x and z.
                if (_next.y > _levelList[_levelList.Count - 1].transform.localPosition.y)
                {
                    _cameraTran.localPosition = new Vector3(_cameraTran.localPosition.x, _levelList[_levelList.Count - 1].transform.localPosition.y, _cameraTran.localPosition.z);
                }
                else if (_next.y < _levelList[0].transform.localPosition.y)
                {
                    _cameraTran.localPosition = new Vector3(_cameraTran.localPosition.x, _levelList[0].transform.localPosition.y, _cameraTran.localPosition.z);
                }
                else
                {
                    _cameraTran.localPosition = _next;
                }

                // Unity's Vector3 equality is approximate, so inertia ends once the damped
                // position has settled on targetPos.
                if (_cameraTran.localPosition == targetPos)
                {
                    isDump = false;
                }
            }
        }
    }

    /// <summary>
    /// A tap stops inertia and pins targetPos to the camera, so no leftover damping moves the map
    /// afterward.
    /// </summary>
    private void SimpleTap(Gesture gesture)
    {
        // The first map interaction of the session resets the positions of the avatar groups once.
        // ChooseLevelHandle and OnSwipe use the same flag.
        if (!TileGameManager.Instance.hasClickedPlayerButton)
        {
            TileGameManager.Instance.hasClickedPlayerButton = true;
            ReSetPlayer();
        }

        isDump = false;
        if (_cameraTran != null)
        {
            targetPos = _cameraTran.localPosition;
        }
    }

    /// <summary>
    /// Drags the camera by the finger's world-space travel since the last sample. An up swipe moves
    /// the camera down and a down swipe moves it up, each clamped to the end buttons. targetPos
    /// moves the same way by a capped, frame-scaled step so that inertia can continue after
    /// release.
    /// </summary>
    private void OnSwipe(Gesture gesture)
    {
        if (!TileGameManager.Instance.hasClickedPlayerButton)
        {
            TileGameManager.Instance.hasClickedPlayerButton = true;
            ReSetPlayer();
        }

        float _lenth = 0f;

        Vector3 temp = Vector3.zero;
        // Without a previous sample, both points are zero and the distance is 0, so the first
        // event after a reset does not move the map.
        if (_oldV != Vector3.zero)
        {
            temp = Camera.main.ScreenToWorldPoint(new Vector3(EasyTouch.GetFingerPosition(0).x, EasyTouch.GetFingerPosition(0).y, 0));
        }
        _lenth = Vector3.Distance(temp, _oldV);//本次触摸位置与上次触摸位置

        if (gesture.swipe == EasyTouch.SwipeType.Up)
        {
            // Ignored once the camera is at or below the lowest level. _oldV is then not updated,
            // so the next accepted event measures from the older sample.
            if (_cameraTran.localPosition.y > _levelList[0].transform.localPosition.y)
            {
                // Example: 0.3 units of finger travel at deltaTime 0.02 gives 0.3 × 200 × 0.02 =
                // 1.2, under the cap of 20.
                float _tempLenth = _lenth * swipeDelta * Time.deltaTime;
                if (_tempLenth >= dumpMax)
                {
                    _tempLenth = dumpMax;
                }
                targetPos = targetPos - new Vector3(0, _tempLenth, 0);
                //多出部分不能超过最低关卡多的量
                if (_cameraTran.localPosition.y - _lenth < _levelList[0].transform.localPosition.y)
                {
                    // A drag past the lowest level puts the camera exactly on that level's y
                    // instead of going beyond it.
                    _cameraTran.localPosition = new Vector3(_cameraTran.localPosition.x, _levelList[0].transform.localPosition.y, _cameraTran.localPosition.z);
                }
                else
                {
                    _cameraTran.localPosition = _cameraTran.localPosition - new Vector3(0, _lenth, 0);
                }
                _oldV = Camera.main.ScreenToWorldPoint(new Vector3(EasyTouch.GetFingerPosition(0).x, EasyTouch.GetFingerPosition(0).y, 0));
            }
        }
        if (gesture.swipe == EasyTouch.SwipeType.Down)
        {
            // Mirror of the up case. It is ignored once the camera is at or above the highest
            // level.
            if (_cameraTran.localPosition.y < _levelList[_levelList.Count - 1].transform.localPosition.y)
            {
                float _tempLenth = _lenth * swipeDelta * Time.deltaTime;
                if (_tempLenth >= dumpMax)
                {
                    _tempLenth = dumpMax;
                }
                targetPos = targetPos + new Vector3(0, _tempLenth, 0);
                //多出部分不能超过最高关卡多的量
                if (_cameraTran.localPosition.y + _lenth > _levelList[_levelList.Count - 1].transform.localPosition.y)
                {
                    // A drag past the highest level puts the camera exactly on that level's y.
                    _cameraTran.localPosition = new Vector3(_cameraTran.localPosition.x, _levelList[_levelList.Count - 1].transform.localPosition.y, _cameraTran.localPosition.z);
                }
                else
                {
                    _cameraTran.localPosition = _cameraTran.localPosition + new Vector3(0, _lenth, 0);
                }
                _oldV = Camera.main.ScreenToWorldPoint(new Vector3(EasyTouch.GetFingerPosition(0).x, EasyTouch.GetFingerPosition(0).y, 0));
            }
        }

        // Runs on every touch event. It rebuilds the tiles only when the band changes.
        CreateBGTexture();
    }

    /// <summary>
    /// Takes the first finger sample, stops inertia and pins targetPos to the camera, so each drag
    /// starts without leftover motion.
    /// </summary>
    private void OnSwipeStart(Gesture gesture)
    {
        _oldV = Camera.main.ScreenToWorldPoint(new Vector3(EasyTouch.GetFingerPosition(0).x, EasyTouch.GetFingerPosition(0).y, 0));
        isDump = false;
        if (_cameraTran != null)
        {
            targetPos = _cameraTran.localPosition;
        }
    }

    /// <summary>
    /// On release, an end-of-map position gets a rebound tween. Otherwise inertia starts only for a
    /// quick gesture that lasted more than 0.01 s and less than 0.4 s.
    /// </summary>
    private void OnSwipeEnd(Gesture gesture)
    {
        if (_cameraTran != null && gesture.swipe == EasyTouch.SwipeType.Up)
        {
            // Releasing an up swipe within defaultLength of the lowest level tweens the camera
            // back to that level's y plus defaultLength.
            if (_cameraTran.localPosition.y <= _levelList[0].transform.localPosition.y + defaultLength)//低于最低点
            {
                isDump = false;
                //回弹
                LeanTween.moveLocalY(_cameraTran.gameObject, _levelList[0].transform.localPosition.y + defaultLength, reboundTime).setEase(LeanTweenType.linear);
            }
            else
            {
                if (gesture.actionTime < 0.4f && gesture.actionTime > 0.01f)
                {
                    isDump = true;
                }
                else
                {
                    isDump = false;
                }
            }
        }
        else if (_cameraTran != null && gesture.swipe == EasyTouch.SwipeType.Down)
        {
            // Releasing a down swipe within defaultLength of the highest level tweens the camera
            // back to that level's y minus defaultLength.
            if (_cameraTran.localPosition.y >= _levelList[_levelList.Count - 1].transform.localPosition.y - defaultLength)//高于最高点
            {
                isDump = false;
                //回弹
                LeanTween.moveLocalY(_cameraTran.gameObject, _levelList[_levelList.Count - 1].transform.localPosition.y - defaultLength, reboundTime).setEase(LeanTweenType.linear);
            }
            else
            {
                if (gesture.actionTime < 0.4f && gesture.actionTime > 0.01f)
                {
                    isDump = true;
                }
                else
                {
                    isDump = false;
                }
            }
        }
        else
        {
            // For any other swipe type, only the gesture time is checked, and Update enforces the
            // bounds.
            if (gesture.actionTime < 0.4f && gesture.actionTime > 0.01f)
            {
                isDump = true;
            }
            else
            {
                isDump = false;
            }
        }
        
    }
#endregion

    #region 控制切背景
    /// <summary>
    /// Keeps three tiles around the camera. The band index comes from the camera's y in steps of
    /// defaultHeight and is clamped between 1 and maxIndex. The bottom band uses a base tile below
    /// it, the top band uses a cap tile above it, and every other band uses three middle tiles.
    /// </summary>
    public void CreateBGTexture()
    {
        // The top band is 19, or 14 and 16 when idCount is 90, depending on whether a virtual
        // level is added.
        int maxIndex = 19;
        if (TileGameManager.Instance.idCount == 90)
        {
            if (TileGameManager.Instance.addVirtualLevel == 0)
            {
                maxIndex = 14;
            }
            else
            {
                maxIndex = 16;
            }
        }
        // index = (int)((y + 7.395) / 14.79) + 1. For y = 20: 27.395 / 14.79 ≈ 1.85, truncated to
        // 1, so band 2. For y = -10: -0.18 truncates toward zero to 0, so band 1.
        int _index = (int)((_cameraTran.transform.localPosition.y + (defaultHeight / 2f)) / defaultHeight) + 1;
        
        if (_index < 1)
        {
            _index = 1;
        }
        else if (_index > maxIndex)
        {
            _index = maxIndex;
        }
        // Tiles are rebuilt only when the band changes. For band n, they sit at heights (n-2),
        // (n-1) and n times defaultHeight. For band 2 that is 0, 14.79 and 29.58.
        if (currentIndex != _index)
        {
            ClearBackground(_bgGroup);
            if (_index == 1)
            {
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) - defaultHeight, 0), "castle_down"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1), 0), "castle_mid"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) + defaultHeight, 0), "castle_mid"));
            }
            else if (_index == maxIndex)
            {
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) - defaultHeight, 0), "castle_mid"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1), 0), "castle_mid"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) + defaultHeight, 0), "castle_top"));
            }
            else
            {
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) - defaultHeight, 0), "castle_mid"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1), 0), "castle_mid"));
                _bgGroup.Add(CreateNewTexture(new Vector3(0, defaultHeight * (_index - 1) + defaultHeight, 0), "castle_mid"));
            }
            currentIndex = _index;
        }
    }

    /// <summary>
    /// Loads and instantiates the background prefab, parents it under _bgParent with identity scale
    /// and rotation, and sets its sprite by name.
    /// </summary>
    private tk2dSprite CreateNewTexture(Vector3 position, string _picName)
    {
        Transform _bg = GameObjectUtil.LoadGameObject("Component/BG2dSprite");
        tk2dSprite _bgTexture = GameObjectUtil.InstantiateObject(_bg).GetComponent<tk2dSprite>();
        _bgTexture.transform.parent = _bgParent;
        _bgTexture.transform.localPosition = position;
        _bgTexture.transform.localScale = Vector3.one;
        _bgTexture.transform.localEulerAngles = Vector3.zero;
        _bgTexture.name = "BgTexture";
        _bgTexture.SetSprite(_picName);

        return _bgTexture;
    }

    /// <summary>
    /// Destroys each tile's GameObject and empties the list. Unity carries out the destroy at the
    /// end of the frame.
    /// </summary>
    private void ClearBackground(List<tk2dSprite> _sprList)
    {
        for (int i = 0; i < _sprList.Count; i++)
        {
            GameObject.DestroyObject(_sprList[i].gameObject);
        }
        _sprList.Clear();
    }

    #region 云
    /// <summary>
    /// Destroys the old clouds, then goes through the areas in order. Each area with open value 0
    /// gets a cloud at its first level. The loop stops at the first such area whose first level is
    /// not below idCount. A cloud uses the last-area prefab when no following area exists or the
    /// next area starts at or beyond idCount.
    /// </summary>
    private void CreateClouds()
    {
        ResetClouds(_cloudsList);
        List<AreaData> _areaDataList = ConfigContext.Instance.GetAreaDataList();
        if (_areaDataList != null && _areaDataList.Count > 0)
        {
            for (int i = 0; i < _areaDataList.Count; i++)
            {
                if (ConfigContext.Instance.GetOpenValueByArea(_areaDataList[i].area) == 0)
                {
                    int _id = ConfigContext.Instance.GetFirstIDByArea(_areaDataList[i].area);
                    if (_id < TileGameManager.Instance.idCount)
                    {
                        //开锁id前的关卡pathPoint
                        string _str = GetLevelIdStringByInt(_id);
                        float _position = GetLevelPercent(_str);

                        // Example with idCount 90 and areas starting at 31 and 61: the 31 area
                        // gets CloudLock, because 61 < 90. The 61 area gets CloudLockLast if no
                        // further area starts below 90.
                        if (i + 1 < _areaDataList.Count && ConfigContext.Instance.GetFirstIDByArea(_areaDataList[i + 1].area) < TileGameManager.Instance.idCount )
                        {
                            CreateCloudTexture(_str, _position, _areaDataList[i].area, false);
                        }
                        else
                        {
                            CreateCloudTexture(_str, _position, _areaDataList[i].area, true);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates a cloud at a point that PhotoPath works out from the level id and path percent.
    /// It marks the cloud locked and shows the lock only when the level before it has been passed.
    /// If the prefab fails to load, nothing is created.
    /// </summary>
    private void CreateCloudTexture(string _id, float _position, string _area, bool _isLastArea)
    {
        Transform _temp;
        if (!_isLastArea)
        {
            _temp = GameObjectUtil.LoadGameObject("Component/CloudLock");
        }
        else
        {
            _temp = GameObjectUtil.LoadGameObject("Component/CloudLockLast");
        }
        if (_temp == null) return;
        
        CloudLock _cloud = GameObjectUtil.InstantiateObject(_temp).GetComponent<CloudLock>();
        _cloud.transform.parent = _cloudsParent;
        _cloud.transform.localScale = Vector3.one;
        _cloud.transform.localEulerAngles = Vector3.zero;
        _cloud.transform.name = "CloudLock";
        PhotoPath._instance.SetMiddlePos(_id, _cloud.transform, _position);

        _cloud.area = _area;
        _cloud.SetCloud(_area);
        _cloud.locked = true;

        // If the level before the area's first level has been passed, the player has reached this
        // lock. In that case the lock is shown and TileGameManager.lockingArea is set, and this
        // class only ever sets that flag to true.
        string preID = ConfigContext.Instance.GetPreIDByID(_id);
        PlayerLevelData _data = ConfigContext.Instance.GetPlayerInfoByID(preID);
        if (_data.passed)
        {
            _cloud.showLock = true;
            TileGameManager.Instance.lockingArea = true;
        }
        else
        {
            _cloud.showLock = false;
        }

        _cloudsList.Add(_cloud);
    }

    /// <summary>
    /// Destroys each cloud and empties the list. An empty or null list is skipped.
    /// </summary>
    private void ResetClouds(List<CloudLock> _com)
    {
        if (_com == null || _com.Count <= 0) return;
        for (int i = 0; i < _com.Count; i++)
        {
            GameObject.DestroyObject(_com[i].gameObject);
        }
        _com.Clear();
    }
    #endregion

    #region virtualCloud

    /// <summary>
    /// When addVirtualLevel is 0 this does nothing. Otherwise a single virtual cloud is placed one
    /// level past idCount.
    /// </summary>
    private void CreateVirtualCloud()
    {
        if (TileGameManager.Instance.addVirtualLevel == 0)
        {
            return;
        }
        string _str = GetLevelIdStringByInt(TileGameManager.Instance.idCount + 1);


        CreateVirtualCloudTexture(_str);
    }

    private void CreateVirtualCloudTexture(string _id)
    {
        Transform _temp = GameObjectUtil.LoadGameObject("Component/VirtualCloud");
        Transform _cloud = GameObjectUtil.InstantiateObject(_temp);
        _cloud.transform.parent = _cloudsParent;
        _cloud.transform.localScale = Vector3.one;
        _cloud.transform.localEulerAngles = Vector3.zero;
        _cloud.transform.name = "VirtualCloud";
        PhotoPath._instance.SetMiddlePos(_id, _cloud.transform, GetLevelPercent(_id));
    }

    #endregion

    /// <summary>
    /// Pads an id to three digits: 7 becomes "007", 45 becomes "045", and 123 is unchanged. Longer
    /// numbers are left as they are.
    /// </summary>
    private string GetLevelIdStringByInt(int _id)
    {
        string _str1 = _id.ToString();
        if (_str1.Length > 2)
        {

        }
        else if (_str1.Length > 1)
        {
            _str1 = "0" + _str1;
        }
        else if (_str1.Length > 0)
        {
            _str1 = "00" + _str1;
        }
        return _str1;
    }
    #endregion


    //self pos changed
    #region gift pos&&player pos

    public float UpdateSelfPos(string _newID)
    {
        // Walks the own avatar from the level before _newID to _newID and returns the walk time
        // that PhotoPath reports, which UpdatePos returns to WaitToUpdatePos for panel timing.
        float moveTime = 0f;

        string preID = ConfigContext.Instance.GetPreIDByID(_newID);
        // An empty previous id means the first level. The avatar is placed on "001" and no walk or
        // camera move happens.
        if (preID == string.Empty)
        {
            AddMeToPlayerPos("001");
            return moveTime;
        }

        // Ids up to 97 walk along the first path. Higher ids use the second path, with PhotoPath's
        // flag set to true.
        if (int.Parse(_newID) <= 97)
        {
            moveTime = PhotoPath._instance.PlayerMove(_playerSelf.transform, GetLevelPercent(preID), GetLevelPercent(_newID), false);

            // The camera follows the walk only when it is below the target level's point on the
            // path, so a camera already scrolled above stays put.
            if (_cameraTran.localPosition.y < PhotoPath._instance.GetPath01().point(GetLevelPercent(_newID)).y)
            {
                PhotoPath._instance.CameraMove(_cameraTran, GetLevelPercent(preID), GetLevelPercent(_newID), false);
            }
        }
        else
        {
            moveTime = PhotoPath._instance.PlayerMove(_playerSelf.transform, GetLevelPercent(preID), GetLevelPercent(_newID), true);

            if (_cameraTran.localPosition.y < PhotoPath._instance.GetPath02().point(GetLevelPercent(_newID)).y)
            {
                PhotoPath._instance.CameraMove(_cameraTran, GetLevelPercent(preID), GetLevelPercent(_newID), true);
            }
        }
        return moveTime;
    }

    #endregion

    /// <summary>
    /// 获得点id的pathPercent
    /// </summary>
    /// <param name="_levelID"></param>
    /// <returns></returns>
    public float GetLevelPercent(string _levelID)
    {
        // Linear search that compares ids as parsed integers, so "007" and "7" match. It returns 0
        // when the data is missing or the id is not found. int.Parse throws FormatException for a
        // non-numeric id.
        if (_levelInfoData != null)
        {
            for (int i = 0; i < _levelInfoData.Count; i++)
            {
                if (int.Parse(_levelInfoData[i].id) == int.Parse(_levelID))
                {
                    return _levelInfoData[i].pathPercent;
                }
            }
        }
        return 0f;
    }

    #region create&&reset

    /// <summary>
    /// add
    /// </summary>
    public void CreateLevels()
    {
        // Creates one button per config entry, up to idCount plus addVirtualLevel. The buttons are
        // only parented and named here. InitLevelInfo later binds their data and positions them.
        if (_levelInfoData == null || _levelInfoData.Count <= 0) return;

        Transform _go = GameObjectUtil.LoadGameObject("Component/TkChooseLevel");
        for (int i = 0; i < _levelInfoData.Count; i++)
        {
            if (i < TileGameManager.Instance.idCount + TileGameManager.Instance.addVirtualLevel)
            {
                LevelChoose _level = GameObjectUtil.InstantiateObject(_go).GetComponent<LevelChoose>();
                _level.transform.parent = _levelParent;
                _level.transform.localScale = Vector3.one;
                // The "TkChooseLevel" name prefix is how ChooseLevelHandle recognises a level
                // button.
                _level.name = "TkChooseLevel-" + i;
                _levelList.Add(_level);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Binds each button to the player data at the same index and places it at its path percent.
    /// Both config lists must have at least as many entries as there are buttons.
    /// </summary>
    private void InitLevelInfo()
    {
        if (_levelList == null || _levelList.Count <= 0) return;

        for (int i = 0; i < _levelList.Count; i++)
        {
            // The battle flag is only ever set to true here, so a button that was a battle level
            // keeps the flag.
            if (_levelInfoData[i].levelType == LevelEnum.Battle)
            {
                _levelList[i].SetIsBattle(true);
            }
            _levelList[i].SetLevel(_playerLevelData[i]);
            PhotoPath._instance.SetTransformPos(_levelList[i].transform, _levelInfoData[i].pathPercent, _levelInfoData[i].id);
        }
    }

    /// <summary>
    /// Compares ids as exact strings, unlike the parsed comparison elsewhere, so the padding must
    /// match. It returns the last matching button, or null.
    /// </summary>
    private LevelChoose GetLevelByID(string _levelID)
    {
        LevelChoose _temp = null;
        if (_levelList == null || _levelList.Count <= 0) return _temp;

        for (int i = 0; i < _levelList.Count; i++)
        {
            if (_levelList[i].playerInfo.id == _levelID)
            {
                _temp = _levelList[i];
            }
        }
        return _temp;
    }

    /// <summary>
    /// 底下关卡可点击状态
    /// </summary>
    /// <param name="isOpen"></param>
    private void LevelChooseEnable(bool isOpen)
    {
        if (_levelList == null || _levelList.Count <= 0) return;

        for (int i = 0; i < _levelList.Count; i++)
        {
            // Toggles the tk2dUIItem on each level button.
            _levelList[i].GetComponent<tk2dUIItem>().enabled = isOpen;
        }
    }

    /// <summary>
    /// Toggles both the tk2dUIItem and the BoxCollider, but only on clouds that show a lock. Hidden
    /// locks keep their current state.
    /// </summary>
    private void CloudLockEnable(bool isOpen)
    {
        if (_cloudsList == null || _cloudsList.Count <= 0) return;
        
        for (int i = 0; i < _cloudsList.Count; i++)
        {
            if (_cloudsList[i].showLock)
            {
                _cloudsList[i].GetComponent<tk2dUIItem>().enabled = isOpen;
                _cloudsList[i].GetComponent<BoxCollider>().enabled = isOpen;
            }
        }
    }

    //camera init to player's passed level
    private void SetCameraPosByLevel(string levelID, bool inMoveState)
    {
        // Places the camera at x 0, z -7 on the y of the button whose id matches. The y is clamped
        // to the highest button's y. A level below 0 gives its own y in moving mode and a fixed -9
        // otherwise. No loop break, so with duplicate ids the last match wins.
        if (_levelList == null || _levelList.Count <= 0) return;

        float maxTop = _levelList[_levelList.Count - 1].transform.localPosition.y;
        for (int i = 0; i < _levelList.Count; i++)
        {
            if (_levelList[i].playerInfo.id == levelID)
            {
                if (_levelList[i].transform.localPosition.y < 0)
                {
                    if (inMoveState)
                    {
                        //移动
                        _cameraTran.localPosition = new Vector3(0, _levelList[i].transform.localPosition.y, -7f);
                    }
                    else
                    {
                        //不移动
                        _cameraTran.localPosition = new Vector3(0, -9f, -7f);
                    }
                }
                else if (_levelList[i].transform.localPosition.y > maxTop)
                {
                    _cameraTran.localPosition = new Vector3(0, maxTop, -7f);
                }
                else
                {
                    _cameraTran.localPosition = new Vector3(0, _levelList[i].transform.localPosition.y, -7f);
                }
            }
        }
    }

    #endregion

    #region click
    /// <summary>
    /// Click handler for level buttons and lock clouds. It is ignored while hasClickedMapButton is
    /// set. It plays a sound, resets the avatar groups on the first interaction, and stops inertia
    /// before acting on the clicked object.
    /// </summary>
    public void ChooseLevelHandle(tk2dUIItem go)
    {
        if (TileGameManager.Instance.hasClickedMapButton) return;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        if (!TileGameManager.Instance.hasClickedPlayerButton)
        {
            TileGameManager.Instance.hasClickedPlayerButton = true;
            ReSetPlayer();
        }

        isDump = false;
        if (_cameraTran != null)
        {
            targetPos = _cameraTran.localPosition;
        }

        // The clicked object's type is told from its GameObject name, as set in CreateLevels and
        // CreateCloudTexture.
        if (go.transform.name.Contains("TkChooseLevel"))
        {
            LevelChoose _level = go.GetComponent<LevelChoose>();
            string _id = _level.playerInfo.id;

            // Locked levels do nothing. An unlocked level turns touch off, hides the map buttons
            // and opens LevelInfoPanel for its id.
            if (!_level.playerInfo.locked)
            {
                OutEasyTouch();

                WindowInfo _winInfo = new WindowInfo();
                _winInfo.id = _id;
                _winInfo.parentPanel = UIPanelEnum.MapPanel;
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUnShowMapButtons, null);
                PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, _winInfo);
            }
        }
        else if (go.transform.name.Contains("CloudLock"))
        {
            CloudLock _cloud = go.GetComponent<CloudLock>();
            string _area = _cloud.area;

            int _index = ConfigContext.Instance.GetFirstIDByArea(_area);

            // Same three-digit padding as GetLevelIdStringByInt, applied to the area's first level
            // id.
            string _str1 = _index.ToString();
            if (_str1.Length > 2)
            {
                
            }
            else if (_str1.Length > 1)
            {
                _str1 = "0" + _index;
            }
            else if (_str1.Length > 0)
            {
                _str1 = "00" + _index;
            }

            // A closed area opens when the star total reaches the target, or failing that when the
            // saved key count reaches the needed count. Either way the area is marked open, the
            // cloud unlocks and the new lock state is sent to the server. If neither condition
            // holds, BuyAreaPanel opens with this cloud.
            if (ConfigContext.Instance.GetOpenValueByArea(_area) == 0)
            {
                int _stars = ConfigContext.Instance.GetCurrentStarsSum();
                int _targetStar = ConfigContext.Instance.GetTargetStars();
                int _keyCount = ConfigContext.Instance.GetNeedKeyByArea();
                int _myKeyCount = 0;
                // With no saved "AreaKeyCount" entry for the account, the key count stays 0.
                if (EasySaveManager.IsInfoExist(ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount"))
                {
                    _myKeyCount = EasySaveManager.LoadInt(ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount");
                }

                if (_stars >= _targetStar)
                {
                    ConfigContext.Instance.OpenAreaByID(_str1);
                    OpenLockCloud(_cloud);

                    //send
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("area_lock", ConfigContext.Instance.GetAreaLockData());
                    ConnectionManager.Instance.SentAreaLockRequest(dictionary);
                }
                else if (_myKeyCount >= _keyCount)
                {
                    ConfigContext.Instance.OpenAreaByID(_str1);
                    OpenLockCloud(_cloud);

                    //send
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("area_lock", ConfigContext.Instance.GetAreaLockData());
                    ConnectionManager.Instance.SentAreaLockRequest(dictionary);
                }
                else
                {
                    OutEasyTouch();

                    WindowInfo _winInfo = new WindowInfo();
                    _winInfo.parentPanel = UIPanelEnum.MapPanel;
                    _winInfo.id = _str1;
                    _winInfo.cloudLock = _cloud;
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUnShowMapButtons, null);
                    PanelController.DisplayPanel(UIPanelEnum.BuyAreaPanel, _winInfo);
                }
            }
        }
    }

    /// <summary>
    /// Moves the camera to the point of the level before newID, on the first path below 97 and on
    /// the second path from 97 on. After that move it plays the cloud's unlock animation and
    /// replays WaitToUpdatePos. preID must be numeric, because int.Parse throws FormatException on
    /// the empty id returned for the first level.
    /// </summary>
    public void OpenLockCloud(CloudLock _cloudLock)
    {
        string preID = ConfigContext.Instance.GetPreIDByID(ConfigContext.Instance.gameLevelData.newID);

        float _time = 0f;
        Vector3 targetPointPos = Vector3.zero;
        if (int.Parse(preID) < 97)
        {
            targetPointPos = PhotoPath._instance.GetPath01().point(GetLevelPercent(preID));
        }
        else
        {
            targetPointPos = PhotoPath._instance.GetPath02().point(GetLevelPercent(preID));
        }
        _time = PhotoPath._instance.CameraMovefromAnyPos(_cameraTran, _cameraTran.localPosition, targetPointPos);

        ScheduledTaskManager.main.WaitFor(_time).Then(() =>
        {
            _cloudLock.PlayUnLockAnimation();
            WindowInfo _winInfo = new WindowInfo();
            _winInfo.parentPanel = UIPanelEnum.BuyAreaPanel;//为了延迟后面的levelInfoPanel打开的时间
            WaitToUpdatePos(_winInfo);
        });
    }

    #endregion

    #region FriendsPosInfo&&PlayerPosInfo

    /// <summary>
    /// Adds the own avatar to the group at the given level, found by parsed id, or creates and
    /// places a new group there. Any group it already sits in elsewhere is left as it is.
    /// </summary>
    private void AddMeToPlayerPos(string _id)
    {
        bool _hasCreated = false;
        if (_friendPosList != null && _friendPosList.Count > 0)
        {
            foreach (PlayerPosParent _com in _friendPosList)
            {
                if (int.Parse(_com.levelID) == int.Parse(_id))
                {
                    _hasCreated = true;
                    _com.AddMePlayer(_playerSelf);
                    break;
                }
            }
        }

        if (!_hasCreated)
        {
            Transform _t = GameObjectUtil.LoadGameObject("Component/PlayerPosParent");
            PlayerPosParent _posParent = GameObjectUtil.InstantiateObject(_t).GetComponent<PlayerPosParent>();
            _posParent.transform.parent = friendParent;
            _posParent.transform.localScale = Vector3.one;
            _posParent.transform.localPosition = Vector3.zero;
            _posParent.levelID = _id;
            _posParent.AddMePlayer(_playerSelf);
            _friendPosList.Add(_posParent);

            PhotoPath._instance.SetTransformPos(_posParent.transform, GetLevelPercent(_id), _id);
        }
    }

    /// <summary>
    /// Moves the own avatar forward: it leaves the group at the level before _id, when one exists,
    /// then joins or creates the group at _id exactly as AddMeToPlayerPos does.
    /// </summary>
    public void AddMeToNewPlayerPos(string _id)
    {
        string _preID = ConfigContext.Instance.GetPreIDByID(_id);
        if (_preID != string.Empty)
        {
            if (_friendPosList != null && _friendPosList.Count > 0)
            {
                foreach (PlayerPosParent _com in _friendPosList)
                {
                    if (int.Parse(_com.levelID) == int.Parse(_preID))
                    {
                        _com.RemoveMePlayer(_playerSelf);
                        break;
                    }
                }
            }
        }

        bool _hasCreated = false;
        if (_friendPosList != null && _friendPosList.Count > 0)
        {
            foreach (PlayerPosParent _com in _friendPosList)
            {
                if (int.Parse(_com.levelID) == int.Parse(_id))
                {
                    _hasCreated = true;
                    _com.AddMePlayer(_playerSelf);
                    break;
                }
            }
        }

        if (!_hasCreated)
        {
            Transform _t = GameObjectUtil.LoadGameObject("Component/PlayerPosParent");
            PlayerPosParent _posParent = GameObjectUtil.InstantiateObject(_t).GetComponent<PlayerPosParent>();
            _posParent.transform.parent = friendParent;
            _posParent.transform.localScale = Vector3.one;
            _posParent.transform.localPosition = Vector3.zero;
            _posParent.levelID = _id;
            _posParent.AddMePlayer(_playerSelf);
            _friendPosList.Add(_posParent);

            PhotoPath._instance.SetTransformPos(_posParent.transform, GetLevelPercent(_id), _id);
        }
    }

    //create player at difference pos
    private void CreateFriends(List<FriendsPosInfo> _infoList)
    {
        // Adds each friend to the group at its last level, creating groups as needed. It then
        // rebuilds both avatar lists from every group, marks progress as loaded and requests all
        // photos.
        if (_infoList == null || _infoList.Count <= 0)
        {
            return;
        }

        Transform _t = GameObjectUtil.LoadGameObject("Component/PlayerPosParent");

        for (int i = 0; i < _infoList.Count; i++)
        {
            // No break in the inner loop, so a friend is added to every group whose parsed id
            // matches. A lastLevel that does not parse counts as placed without being added, so
            // such a friend is dropped whenever any group exists.
            bool _hasCreated = false;
            if (_friendPosList != null && _friendPosList.Count > 0)
            {
                foreach (PlayerPosParent _com in _friendPosList)
                {
                    int num = 0;
                    bool canParse = int.TryParse(_infoList[i].lastLevel, out num);
                    if (canParse)
                    {
                        if (int.Parse(_com.levelID) == num)
                        {
                            _hasCreated = true;
                            _com.AddPlayer(_infoList[i]);
                        }
                    }
                    else
                    {
                        _hasCreated = true;
                    }
                    
                }
            }

            if (!_hasCreated)
            {
                PlayerPosParent _posParent = GameObjectUtil.InstantiateObject(_t).GetComponent<PlayerPosParent>();
                _posParent.transform.parent = friendParent;
                _posParent.transform.localScale = Vector3.one;
                _posParent.transform.localPosition = Vector3.zero;
                _posParent.levelID = _infoList[i].lastLevel;
                _posParent.AddPlayer(_infoList[i]);
                _friendPosList.Add(_posParent);

                PhotoPath._instance.SetTransformPos(_posParent.transform, GetLevelPercent(_infoList[i].lastLevel), _infoList[i].lastLevel);
            }
        }

        if (_friendPosList == null || _friendPosList.Count <= 0) return;
        // Both lists are rebuilt from scratch from every group's infoList, which includes the own
        // avatar wherever it was added.
        _plaList.Clear();
        _playerPosList.Clear();
        foreach (PlayerPosParent _pos in _friendPosList)
        {
            if (_pos.infoList != null && _pos.infoList.Count > 0)
            {
                _plaList.AddRange(_pos.infoList);
                _playerPosList.AddRange(_pos.infoList);
            }
        }
        // Set before photos are requested, so a later UpdateLevelInfo can call GetPhotoContinue.
        _hasGetProgress = true;

        SetNextComponent();
    }

    private void GetPhotoContinue()
    {
        // Refills the working queue from the saved avatar list and requests the photos again. It
        // does nothing if no progress has been loaded.
        if (_playerPosList != null && _playerPosList.Count > 0)
        {
            _plaList.Clear();
            _plaList.AddRange(_playerPosList);
            SetNextComponent();
        }
    }

    /// <summary>
    /// 以下索引从backgroundControl开始
    /// </summary>
    private void SetNextComponent()
    {
        // Requests the photo of every queued avatar in one pass, then empties the queue.
        if (_plaList != null && _plaList.Count > 0)
        {
            foreach (PlayerPosInfo _player in _plaList)
            {
                SetFriendPicture(_player);
            }
            _plaList.Clear();
        }
    }

    private void SetFriendPicture(PlayerPosInfo _player)
    {
        if (_player == null)
        {
            SetNextComponent();
            return;
        }
        // The own avatar is skipped here, because SetPlayerPicture fetches its picture.
        if (_player.playerID != ConnectionManager.Instance.OpenID)
        {
            SocialPlayerInfo _info = SocialPlatformManager.GetInstance().GetFriendInfoById(_player.playerID);
            if (_info != null && _info.profilePictureAddress != null)
            {
                // The fetch takes a callback. A null result is ignored, and any other result is
                // applied to the captured avatar.
                ConnectionCenter.GetInstance().GetPicByAddress(_info.profilePictureAddress, 5f, 10f, obj =>
                {
                    if (obj == null) return;

                    if (_player != null)
                    {
                        _player.PlayerPicture = obj;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Calls ResetPlayerPos on every avatar group. It does nothing when there are none.
    /// </summary>
    private void ReSetPlayer()
    {
        if (_friendPosList == null || _friendPosList.Count <= 0) return;

        foreach (PlayerPosParent _com in _friendPosList)
        {
            _com.ResetPlayerPos();
        }
    }

    #endregion

    #region self
    private void SetPlayerPicture()
    {
        // Clears all pending picture requests, friends' included. That is why UpdateLevelInfo asks
        // for friend photos again after calling this.
        ConnectionCenter.GetInstance().ClearPicRequestList();

        if (ConnectionManager.Instance.SelfInfo != null && ConnectionManager.Instance.SelfInfo.profilePictureAddress != null)
        {
            ConnectionCenter.GetInstance().GetPicByAddress(ConnectionManager.Instance.SelfInfo.profilePictureAddress, 5f, 10f, obj =>
            {
                if (obj == null)
                    return;

                // The flag is set only when a picture actually arrives and the avatar reference
                // exists.
                if (_playerSelf != null)
                {
                    _playerSelf.PlayerPicture = obj;
                    _hasGetPlayerPhoto = true;
                }
            });
        }
    }
    #endregion

    /// <summary>
    /// Picks the last marker whose id is no longer in giftLevelIds. It is deactivated, not
    /// destroyed, and dropped from the list; when every marker is still listed, none is.
    /// </summary>
    public void ClosedGiftPic()
    {
        int _index = -1;
        for (int i = 0; i < _giftComponentList.Count; i++)
        {
            bool _isRemaind = true;
            foreach (string _str in TileGameManager.Instance.giftLevelIds)
            {
                if (_str == _giftComponentList[i].id)
                {
                    _isRemaind = false;
                }
            }

            if (_isRemaind)
            {
                _index = i;
            }
        }

        if (_index < 0) return;
        _giftComponentList[_index].gameObject.SetActive(false);
        _giftComponentList.RemoveAt(_index);
    }

    #region reset
    /// <summary>
    /// Destroys each gift marker and empties the list. TileGameManager.giftLevelIds is left
    /// unchanged.
    /// </summary>
    private void ResetLevelGift(List<LevelGiftComponent> _com)
    {
        if (_com == null || _com.Count <= 0) return;
        for (int i = 0; i < _com.Count; i++)
        {
            GameObject.DestroyObject(_com[i].gameObject);
        }
        _com.Clear();
    }

    /// <summary>
    /// Calls ClearFriend with the own avatar on every group before any group is destroyed. The
    /// GameObjects are then destroyed and the list emptied.
    /// </summary>
    private void ResetPlayerPosParent(List<PlayerPosParent> _com)
    {
        if (_com == null || _com.Count <= 0) return;

        for (int i = 0; i < _com.Count; i++)
        {
            _com[i].ClearFriend(_playerSelf);
        }
        for (int i = 0; i < _com.Count; i++)
        {
            GameObject.DestroyObject(_com[i].gameObject);
        }
        _com.Clear();
    }
    #endregion

    /// <summary>
    /// Only friend groups and gift markers are removed here. Clouds are rebuilt by CreateClouds and
    /// tiles by CreateBGTexture during the refresh that follows.
    /// </summary>
    private void ResetGround()
    {
        ResetPlayerPosParent(_friendPosList);
        ResetLevelGift(_giftComponentList);
    }
}
