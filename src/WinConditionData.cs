/*
 * Holds a level's win targets (moves, score, ice, stone, time, items) and the flags from judging
 * progress against them. Callers feed progress through the Test methods, which set the flags. The
 * score, item, ice and stone flags only ever turn true there. HasMoves and HasTimes are recomputed
 * on every call. ResetMe restores the initial state so one object can be reused across levels.
 */
using System.Collections.Generic;
using System;

[Serializable]
/// <summary>
/// When the game system check the game win condition , 
/// this object will pass to every model and be modify.
/// After the model test , the object will test by specific class.
/// </summary>
public class WinConditionData
{
    public ConditionEnum conditionType;
    public int moves;
    public int scores;
    public int iceDestroiedCount;
    public int stoneDestroiedCount;
    public int timeRemain;
    public List<ItemCollectModel> itemList;
    private bool _isScoreSimple = false;
    private bool _hasMoves = true;
    private bool _isAchieveScore = false;
    private bool _hastIimes = true;
    private bool _isAchieveItem;
    private bool _isAchieveIceDestroied;
    private bool _isAchieveStoneDestroied;

    public WinConditionData()
    {
        itemList = new List<ItemCollectModel>();
    }

    /// <summary>
    /// Reads only the moves and scores fields of the argument; its other fields are ignored.
    /// </summary>
    public void TestResult(WinConditionData condition)
    {
        this.JudgeMoves(condition.moves);
        this.JudgeScore (condition.scores);
    }

    public void TestTimeResult(int count)
    {
        this.JudgeTimes(count);
    }

    /// <summary>
    /// A null or empty list leaves IsAchieveItem unchanged.
    /// </summary>
    public void TestCollectResult(List<ItemCollectModel> collectList)
    {
        if (collectList != null && collectList.Count>0)
		    this.JudgeItem(collectList);
    }
    
    public void TestIceResult(int count)
    {
        this.JudgeIceDestroied(count);
    }

    public void TestStoneResult(int count)
    {
        this.JudgeStoneDestroied(count);
    }

    #region ignore Object<score>

    public bool IsScoreSimple { get { return _isScoreSimple; } set { _isScoreSimple = value; } }

    /// <summary>
    /// Returns false at the first non-score target found. For example, an item list whose counts
    /// sum to 0, with zero ice and stone targets, returns true.
    /// </summary>
    public bool ScoreSimple()
    {
        bool isReturn = true;
        if (iceDestroiedCount > 0)
        {
            isReturn = false;
            return isReturn;
        }
        if (stoneDestroiedCount > 0)
        {
            isReturn = false;
            return isReturn;
        }
        int itemCount = 0;
        foreach (ItemCollectModel ime in itemList)
        {
            itemCount += ime.itemCount;
        }
        if (itemCount > 0)
        {
            isReturn = false;
            return isReturn;
        }
        return isReturn;
    }

    /// <summary>
    /// The flag latches. With a target of 0, any non-negative score sets it.
    /// </summary>
    private void JudgeScore(int score)
    {
        if (score >= this.scores)
        {
            this.IsAchieveScore = true;
        }
    }

    public bool IsAchieveScore { get { return _isAchieveScore; } set { _isAchieveScore = value; } }

    #endregion

    #region 'Object<moves>'

    /// <summary>
    /// True only while the count is below the limit. With moves = 20, a count of 19 gives true and
    /// 20 gives false.
    /// </summary>
    private void JudgeMoves(int move)
    {
        if (move < this.moves)
        {
            this.HasMoves = true;
        }
        else
        {
            this.HasMoves = false;

        }
    }

    public bool HasMoves { get { return _hasMoves; } set { _hasMoves = value; } }

    #endregion

    #region 'Object<item>'

    /// <summary>
    /// Sums the target counts. A null or empty list yields 0.
    /// </summary>
    public int GetItemCount()
    {
        int count = 0;
        if (this.itemList == null || this.itemList.Count <= 0)
        {
            return count;
        }
        foreach (ItemCollectModel item in this.itemList)
        {
            count += item.itemCount;
        }
        return count;
    }

    /// <summary>
    /// An empty target list counts as achieved. The first failing target returns early and leaves
    /// the flag unchanged rather than setting it false.
    /// </summary>
    private void JudgeItem(List<ItemCollectModel> collectList)
    {
        if (this.itemList == null || this.itemList.Count <= 0)
        {
            this.IsAchieveItem = true;
            return;
        }
        foreach (var item in this.itemList)
        {
            if (!this.TestItem(item, collectList))
            {
                return;
            }
        }
        this.IsAchieveItem = true;

    }

    /// <summary>
    /// Passes if any collected entry has the same type and at least the target count. For a type A
    /// target of 5 with entries A:3 and A:6, the second entry passes it. Ice and stone targets pass
    /// once the loop runs, since the caller never passes an empty list.
    /// </summary>
    private bool TestItem(ItemCollectModel item, List<ItemCollectModel> collectList)
    {
        bool isPass = false;
        foreach (ItemCollectModel collect in collectList)
        {
            // NOTE
            // Because the items such as ice and stone could coexist. Even though they destoryed , it will reward more once.
            // so just judge is if ice and stone appear in game and win condition.
            if (item.itemType == ItemTypeEnum.Ice || item.itemType == ItemTypeEnum.Stone)
            {
                isPass = true;
            } 
			else if (item.itemType == collect.itemType && item.itemCount <= collect.itemCount)
			{
				isPass = true;
			}
        }
		
        return isPass;
    }
    public bool IsAchieveItem { get { return _isAchieveItem; } set { _isAchieveItem = value; } }

    #endregion

    #region 'Object<Ice>'

    private void JudgeIceDestroied(int IceDestroied)
    {
        if (IceDestroied >= iceDestroiedCount)
        {
            this.IsAchieveIceDestroied = true;
        }
    }

    public bool IsAchieveIceDestroied
    {
        get
        {
            // A target of 0 forces the flag true and writes it to the field, so reading it changes
            // stored state.
            if (iceDestroiedCount == 0)
                _isAchieveIceDestroied = true;

            return _isAchieveIceDestroied;
        }
        set { _isAchieveIceDestroied = value; }
    }

    #endregion

    #region 'Object<Stone>'

    /// <summary>
    /// Same rule as ice: a count equal to or above the target latches the flag.
    /// </summary>
    private void JudgeStoneDestroied(int StoneDestroied)
    {
        if (StoneDestroied >= stoneDestroiedCount)
        {
            this.IsAchieveStoneDestroied = true;
        }
    }

    public bool IsAchieveStoneDestroied
    {
        get
        {
            if (stoneDestroiedCount == 0)
                _isAchieveStoneDestroied = true;

            return _isAchieveStoneDestroied;
        }
        set { _isAchieveStoneDestroied = value; }
    }

    #endregion

    #region 'Object<Time>'

    /// <summary>
    /// Same shape as JudgeMoves: with timeRemain = 60, a count of 59 gives true and 60 gives false.
    /// </summary>
    private void JudgeTimes(int times)
    {
        if (times < timeRemain)
        {
            this.HasTimes = true;
        }
        else
        {
            this.HasTimes = false;

        }
    }

    public bool HasTimes { get { return _hastIimes; } set { _hastIimes = value; } }
    #endregion

    /// <summary>
    /// Restores the field initialisers, so HasMoves and HasTimes go back to true. The item list is
    /// cleared in place, not replaced.
    /// </summary>
    public void ResetMe()
    {
        this.conditionType = ConditionEnum.None;
        this.moves = 0;
        this.scores = 0;
        this.iceDestroiedCount = 0;
        this.stoneDestroiedCount = 0;
        this.timeRemain = 0;
        this.itemList.Clear();
        this._isScoreSimple = false;
        this._isAchieveScore = false;
        this._hasMoves = true;
        this._hastIimes = true;
        this._isAchieveItem = false;
        this._isAchieveIceDestroied = false;
        this._isAchieveStoneDestroied = false;
    }
}
