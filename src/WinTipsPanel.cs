/*
 * Shows a level's win result: level number, score and stars, with buttons laid out by star count
 * and Facebook state. Awake collects the firework spawn points and sorts them by x. When the
 * raised score beats the base score, Open plays a rolling-digit animation timed by scheduled
 * callbacks: it starts at 1.5 s, stops at 3 s, and the stars follow at 4 s. Otherwise the
 * high-score badge and stars appear at once. Next and close reload the UITest scene, and retry
 * opens the level info panel.
 */
using UnityEngine;

public class WinTipsPanel:GameBasePanel
{
    // Protoes
    public Transform _raiseScoreTran;
    // Buttons
    public Transform _nextButton;
    public Transform _retryButton;
    public Transform postButton;
    public Transform _closeButton;
    // Groups
    public Transform _newHighScoreGroup;
    public Transform _confettiTran;
    // Labels
    public TextMeshProController _scoreLabel;
    public TextMeshProController _levelLabel;
    public TextMeshProController _highScoreLabel;
    public WinStarComponent _starComponent;
    // ExceptionTran
    public ExceptionTran shareExceptionTran;
    // Local data
    private Transform[] _fireworksArray;

    /// <summary>
    /// Horizontal offset of the next button from centre when it shares the row with one other
    /// button.
    /// </summary>
    private float _rightX = 125f;

    /// <summary>
    /// How many trailing digits roll during the score animation; set by PlayRaiseScore and read by
    /// ChangingScore.
    /// </summary>
    private int _changeLength;

    private WindowInfo _windowInfo = new WindowInfo();

    /// <summary>
    /// Lets the share post run once per Open; reset in Awake and Open.
    /// </summary>
    private bool canPost = true;

    protected override void Awake()
    {
        base.Awake();
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Windows"));
        // Filled from the spawn point's children in order; the array holds three entries.
        Transform tran = _transform.FindChild("FireworksSpawnPoint");
        _fireworksArray = new Transform[3];
        int index = 0;
        foreach (Transform t in tran) 
        {
            _fireworksArray[index] = t;
            index += 1;
        }
        // Sorted so index 0 is the leftmost spawn point.
        BubbleSort();

        canPost = true;

        UIEventListener.Get(_nextButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_nextButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_retryButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_retryButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(postButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(postButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
    }
    protected override void EventButtonGroup(GameObject go)
    {
        
        if (go == null) return;
        if (_nextButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            NextHandle(go);
        }
        else if (_retryButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            RetryHandle(go);
        }
        else if(postButton.gameObject == go)
        {
            // Posting skips the canClickOrDrag gate and is limited by canPost instead.
            PostHandle(go);
        }
        else if (_closeButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            CloseHandle(go);
        }
    }
    protected override void Start()
    {
        base.Start();
    }
    public override void Open(WindowInfo info)
    {
        base.Open(info);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
        canPost = true;
        _windowInfo = info;
        WidgetEnable(_newHighScoreGroup, false);
        WidgetEnable(_raiseScoreTran, false);
        if(ConditionManager.Instance.isGameOver == true)
        {
            SoundTest.Instance.OnWin();
        }
        TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;

        _levelLabel.text = Language.Get<int>("LevelInfoPanel.Label.LevelGrade", int.Parse(_windowInfo.id));
        _scoreLabel.text = _windowInfo.score.ToString ();
        // Three stars with Facebook: next on the left, post shown, no retry. Three stars without
        // Facebook: next alone at the centre. Fewer stars: retry shown and next on the right.
        if (_windowInfo.stars == 3)
        {
            if(ConnectionManager.Instance.connectFacebookSuc)
            {
                _nextButton.localPosition = new Vector3(-_rightX, _nextButton.localPosition.y, _nextButton.localPosition.z);
                WidgetEnable(postButton, true);
                WidgetEnable(_retryButton, false);
            }
            else
            {
                _nextButton.localPosition = new Vector3(0f, _nextButton.localPosition.y, _nextButton.localPosition.z);
                WidgetEnable(postButton, false);
                WidgetEnable(_retryButton, false);
            }

        }
        else
        {
            _nextButton.localPosition = new Vector3(_rightX, _nextButton.localPosition.y, _nextButton.localPosition.z);
            WidgetEnable(_retryButton, true);
            WidgetEnable(postButton, false);
        }
        // A raised score above the base score plays the roll first; the stars wait 4 seconds,
        // after the roll ends at 3 seconds.
        if (_windowInfo.raisedScore > _windowInfo.score)
        {
            PlayRaiseScore();
            ScheduledTaskManager.main.WaitFor(4).Then(() => {
                CelebrateWin();
            });
        }
        else
        {
            if (_windowInfo.isNewHighScore)
            {
                PlayNewHighScore();
            }
            CelebrateWin();
        }
    }
    #region Handle
    private void NextHandle(GameObject go)
    {
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Button"));
        string id = TileGameManager.Instance.currentID;
        string nextID = ConfigContext.Instance.GetNextIDByID(id);
        TileGameManager.Instance.isNewStart = true;
        // On the last level (id equal to idCount) the current id is left as it is.
        if(int.Parse(TileGameManager.Instance.currentID) != TileGameManager.Instance.idCount)
        {
            TileGameManager.Instance.currentID = nextID;
        }
        Loader.LoadScene("UITest");
    }
    private void PostHandle(GameObject go)
    {
        if (canPost == false)
            return;
        // Cleared before posting, so repeated taps post only once.
        canPost = false;
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Button"));
        SocialPlatformManager.GetInstance().PostScreen(Language.Get<int>("WinTipsPanel.Label.ThreeStar", int.Parse(TileGameManager.Instance.currentID)), null);
    }
    private void RetryHandle(GameObject go)
    {
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Button"));
        // Same last-level check as NextHandle, setting isNewStart before replaying.
        if(int.Parse(TileGameManager.Instance.currentID) == TileGameManager.Instance.idCount)
        {
            TileGameManager.Instance.isNewStart = true;
        }
        TileGameManager.Instance.itemDataList.Clear ();
        WindowInfo info = new WindowInfo();
        info.id = TileGameManager.Instance.currentID;
        info.parentPanel = UIPanelEnum.WinTipsPanel;
        PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, info);
    }
    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Button"));
        if(int.Parse(TileGameManager.Instance.currentID) == TileGameManager.Instance.idCount)
        {
            TileGameManager.Instance.isNewStart = true;
        }
        // Set before the scene reload; unlike NextHandle, currentID is not advanced.
        TileGameManager.Instance.isBackFromGame = true;
        Loader.LoadScene("UITest");
    }
    #endregion
    #region RaiseScore
    private void PlayRaiseScore()
    {
        ScheduledTaskManager.main.WaitFor(1.5f).Then(() => {
            string scoreCache = _windowInfo.score.ToString();
            string raisedScoreCache = _windowInfo.raisedScore.ToString();
            // Picks how many trailing digits roll. If the lengths differ, every digit rolls.
            // Otherwise it counts from the first differing digit to the end: 1234 against 1284
            // first differ at index 2, so the last 2 digits roll.
            if (scoreCache.Length != raisedScoreCache.Length)
            {
                _changeLength = scoreCache.Length;
            }
            else
            {
                for (int i = 0; i < scoreCache.Length; i++) 
                {
                    _changeLength = scoreCache.Length - i;
                    if(scoreCache[i] != raisedScoreCache[i])
                    {
                        break;
                    }
                }
            }
            // Rolls every 0.08 seconds from 1.5 s until the cancel below at 3 s.
            InvokeRepeating("ChangingScore", 0f, 0.08f);
        });
        ScheduledTaskManager.main.WaitFor(3).Then(() => {
            CancelInvoke("ChangingScore");
            // The label ends on the raised score, and any high-score badge appears only after
            // that.
            _scoreLabel.text = _windowInfo.raisedScore.ToString ();
            if(_windowInfo.isNewHighScore)
            {
                PlayNewHighScore();
            }
        });
    }
    /// <summary>
    /// Replaces the last _changeLength digits of the base score with random ones and keeps the
    /// length. With 1234 and 2, step 0 gives "123" plus "7" = "1237", and step 1 gives "12" plus
    /// "75" = "1275".
    /// </summary>
    private void ChangingScore()
    {
        string scoreString = _windowInfo.score.ToString ();
        string randomNumberString = string.Empty;
        for (int i = 0; i < _changeLength; i++) 
        {
            int randomNumber = Random.Range(0, 10);
            randomNumberString += randomNumber.ToString();
            scoreString = scoreString.Substring(0, scoreString.Length - i - 1);
            scoreString += randomNumberString;
        }
        _scoreLabel.text = scoreString;
    }
    private void CelebrateWin()
    {
        _starComponent.UpdateStars(_windowInfo.stars);
        PlayFireworks(_windowInfo.stars);
    }
    /// <summary>
    /// The badge scales in after a 0.5 s delay over 0.3 s; its label is turned off, then back on
    /// after 1 s.
    /// </summary>
    private void PlayNewHighScore()
    {
        WidgetEnable(_newHighScoreGroup, true);
        _highScoreLabel.IsOpen = false;
        CurveInfo info = new CurveInfo();
        info.tranObj = _newHighScoreGroup;
        info.delayObj = 0.5f;
        info.timeObj = 0.3f;
        info.curveObj = CurveLibrary.Instance.curve01;
        PlayCurveByScale(info);

        ScheduledTaskManager.main.WaitFor(1).Then(() => {
            if (_highScoreLabel != null)
            {
                _highScoreLabel.IsOpen = true;
            }
        });
    }
    #endregion
    #region Fireworks
    private void PlayFireworks(int _stars)
    {
    }
    // Try to simply bubbleSort
    private void BubbleSort()
    {
        // Each pass moves the largest remaining x to the end; with three entries, at most three
        // swaps happen.
        for (int i = 0; i < _fireworksArray.Length; i++) 
        {
            for (int j = 0; j < _fireworksArray.Length - 1 - i; j++) 
            {
                if(_fireworksArray[j].transform.position.x > _fireworksArray[j + 1].transform.position.x)
                {
                    Transform temp = _fireworksArray[j];
                    _fireworksArray[j] = _fireworksArray[j + 1];
                    _fireworksArray[j + 1] = temp;
                }
            }
        }
    }
    private void Fireworks()
    {
        float posX = -26f;
        int index = 1;
        foreach (Transform t in _fireworksArray) 
        {
            Transform tran = t;
            ScheduledTaskManager.main.WaitFor(0.5f * index).Then(() => {
                posX += 13f;
            });
            index += 1;
        }
    }
    #endregion
    #region Close
    public override void Close()
    {
        base.Close();
    }
    #endregion
}
