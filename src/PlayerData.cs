/*
 * Plain data holder for one player's progress: an ID, a play count, passed-level records, a pack
 * name, the last level and map position, a binding string and five zone lock flags. Each value
 * sits behind a get/set property over a private field, and nothing checks what is stored.
 */
using System.Collections.Generic;

public class PlayerData
{

    private string _playerID;
    public string playerID
    {
        get{ return _playerID; }
        set{ _playerID = value; }
    }

    private int _playTimesCount;
    public int playTimesCount
    {
        get{ return _playTimesCount; }
        set{ _playTimesCount = value; }
    }

    private List<LevelPassedData> _levelsPassed;
    public List<LevelPassedData> levelsPassed
    {
        get{ return _levelsPassed; }
        set{ _levelsPassed = value; }
    }

    private string _pack;
    public string pack
    {
        get{ return _pack; }
        set{ _pack = value; }
    }

    private int _lastLevel;
    public int lastLevel
    {
        get{ return _lastLevel; }
        set{ _lastLevel = value; }
    }

    private int _lastMapPosition;
    public int lastMapPosition
    {
        get{ return _lastMapPosition; }
        set{ _lastMapPosition = value; }
    }

    private string _binded;
    public string binded
    {
        get{ return _binded; }
        set{ _binded = value; }
    }

    private bool _zone1Lock;
    public bool zone1Lock
    {
        get{ return _zone1Lock; }
        set{ _zone1Lock = value; }
    }

    private bool _zone2Lock;
    public bool zone2Lock
    {
        get{ return _zone2Lock; }
        set{ _zone2Lock = value; }
    }

    private bool _zone3Lock;
    public bool zone3Lock
    {
        get{ return _zone3Lock; }
        set{ _zone3Lock = value; }
    }

    private bool _zone4Lock;
    public bool zone4Lock
    {
        get{ return _zone4Lock; }
        set{ _zone4Lock = value; }
    }

    private bool _zone5Lock;
    public bool zone5Lock
	{
        get{ return _zone5Lock; }
        set{ _zone5Lock = value; }
    }

    /// <summary>
    /// The constructor gives an empty ID, zero counters, an empty passed-level list and all five
    /// zone locks false. pack and binded are not assigned here and stay null.
    /// </summary>
    public PlayerData ()
    {
        playerID = string.Empty;
        playTimesCount = 0;
        // Each constructor call creates its own list, so new instances do not share one list of
        // records.
        levelsPassed = new List<LevelPassedData>();
        lastLevel = 0;
        lastMapPosition = 0;
		zone5Lock = zone4Lock = zone3Lock = zone2Lock = zone1Lock = false;
	}

}
