/*
 * Moves a player marker and a camera along two LeanTween bezier paths, and places other transforms
 * at fixed points on them. Moves tween a 0..1 path fraction and sample the path on each update.
 * Path 01 serves ids below 97 and ordinary moves; path 02 serves ids from 97 up and moves flagged
 * as last. PlayerMove and CameraMove both write the shared _isLast flag, which every update
 * callback reads to pick the path, so the latest call decides the path for any tween still
 * running. GetBackGroundControl must be called before a player move completes or a camera update
 * runs.
 */
using UnityEngine;

public class PhotoPath : MonoBehaviour {
    public static PhotoPath _instance;

    // Public 
    public LeanTweenPath tweenPath01;
    public LeanTweenPath tweenPath02;

    // Private
    private LTBezierPath _path01;
    private LTBezierPath _path02;
    /// <summary>
    /// Path fractions per second for ordinary moves; a move of 0.1 takes 0.1 / 0.006 ≈ 16.7
    /// seconds.
    /// </summary>
    private float _moveSpeed01 = 0.006f;
    /// <summary>
    /// Faster rate used only when a move is flagged as last: 0.1 / 0.02 = 5 seconds.
    /// </summary>
    private float _moveSpeed02 = 0.02f;
    private UITexture _playerPicture;
    private Transform _playerSelf;
    private Transform _camera;
    private BackGroundControl _backGroundControl;

    /// <summary>
    /// Chooses path 02 when true and path 01 otherwise; read on every tween update.
    /// </summary>
    private bool _isLast;

    private void Awake()
    {
        _instance = this;
        if (tweenPath01 == null || tweenPath02 == null)
        {
            Debug.Log("tweenPath is mising");
        }
        // Curves are built once here from the editor paths' points and reused by every position
        // lookup.
        _path01 = new LTBezierPath(tweenPath01.vec3);
        _path02 = new LTBezierPath(tweenPath02.vec3);
    }

    /// <summary>
    /// Returns the cached curve, or builds a fresh one from the editor path when the cache is
    /// empty.
    /// </summary>
    public LTBezierPath GetPath01()
    {
        if (_path01 != null)
        {
            return _path01;
        }
        else
        {
            return new LTBezierPath(tweenPath01.vec3);
        }
    }

    public LTBezierPath GetPath02()
    {
        if (_path02 != null)
        {
            return _path02;
        }
        else
        {
            return new LTBezierPath(tweenPath02.vec3);
        }
    }

    public void GetBackGroundControl(BackGroundControl _control)
    {
        _backGroundControl = _control;
    }

#region PlayerMove
    /// <summary>
    /// Returns the tween duration so the caller can wait for it. When the previous fraction is
    /// greater than the current one, the move only runs from the previous fraction to 1 on path 01
    /// and ignores isLast. For example, 0.9 to 1 takes 0.1 / 0.006 ≈ 16.7 s.
    /// </summary>
    public float PlayerMove(Transform tran, float _prePercent, float _curPercent, bool isLast)
    {
        _playerSelf = tran;
        float _perTime = 0f;
        if(_prePercent > _curPercent)
        {
            _isLast = false;
            _perTime = Mathf.Abs(1 - _prePercent) / _moveSpeed01;
            LeanTween.value (gameObject, OnPlayerMoveUpdate, _prePercent, 1, _perTime).setOnComplete(OnPlayerMoveComplete);
        }
        else
        {
            _isLast = isLast;
            if(_isLast)
            {
                _perTime = Mathf.Abs(_curPercent - _prePercent) / _moveSpeed02;
            }
            else
            {
                _perTime = Mathf.Abs(_curPercent - _prePercent) / _moveSpeed01;
            }
            LeanTween.value (gameObject, OnPlayerMoveUpdate, _prePercent, _curPercent, _perTime).setOnComplete(OnPlayerMoveComplete);
        }
        return _perTime;
    }
    private void OnPlayerMoveUpdate(float value)
    {
        SetPlayerMovePos(_playerSelf, value);
    }
    private void SetPlayerMovePos(Transform tran, float _per)
    {
        if(_isLast)
        {
            tran.position = _path02.point(_per);
        }
        else
        {
            tran.position = _path01.point(_per);
        }
        // The path gives a world position; z is then flattened in local space.
        tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y, 0f);
    }
    private void OnPlayerMoveComplete()
    {
        _backGroundControl.AddMeToNewPlayerPos(ConfigContext.Instance.gameLevelData.newID);
    }
    #endregion
    #region SetTransform
    /// <summary>
    /// Places a transform directly, with no tween. When idCount is 90, only ids 88, 89 and 90
    /// shifted by addVirtualLevel are moved 1.26 local units down and given local z 0; other ids
    /// keep the raw path position. With any other idCount, every id just gets local z 0.
    /// </summary>
    public void SetTransformPos(Transform tran, float _per, string _id)
    {
        if (int.Parse (_id) < 97) 
        {
            tran.position = _path01.point (_per);
            if(TileGameManager.Instance.idCount == 90)
            {
                if(int.Parse(_id) == 88 + TileGameManager.Instance.addVirtualLevel || int.Parse(_id) == 89 + TileGameManager.Instance.addVirtualLevel || int.Parse(_id) == 90 + TileGameManager.Instance.addVirtualLevel)
                {
					tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y - 1.26f, 0f);
                }
            }
            else
            {
                tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y, 0f);
            }
        }
        else
        {
            tran.position = _path02.point (_per);
            if(TileGameManager.Instance.idCount == 90)
            {
                if(int.Parse(_id) == 88 + TileGameManager.Instance.addVirtualLevel || int.Parse(_id) == 89 + TileGameManager.Instance.addVirtualLevel || int.Parse(_id) == 90 + TileGameManager.Instance.addVirtualLevel)
                {
                    tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y - 1.26f, 0f);
                }
            }
            else
            {
                tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y, 0f);
            }
        }
    }
    #endregion
#region CameraMove
    /// <summary>
    /// Same duration and wrap-around rule as PlayerMove, but with no completion callback.
    /// </summary>
    public float CameraMove(Transform tran, float _prePercent, float _curPercent, bool isLast)
    {
        _camera = tran;
        float _perTime = 0f;
        if(_prePercent > _curPercent)
        {
            _isLast = false;
            _perTime = Mathf.Abs(1 - _prePercent) / _moveSpeed01;
            LeanTween.value (gameObject, OnCameraMoveUpdate, _prePercent, 1, _perTime);
        }
        else
        {
            _isLast = isLast;
            if(_isLast)
            {
                _perTime = Mathf.Abs(_curPercent - _prePercent) / _moveSpeed02;
            }
            else
            {
                _perTime = Mathf.Abs(_curPercent - _prePercent) / _moveSpeed01;
            }
            LeanTween.value (gameObject, OnCameraMoveUpdate, _prePercent, _curPercent, _perTime);
        }
        return _perTime;
    }
    private void OnCameraMoveUpdate(float value)
    {
        SetCameraPos(_camera, value);
    }
    private void SetCameraPos(Transform tran, float _per)
    {
        _backGroundControl.CreateBGTexture();
        Vector3 pos = Vector3.zero;
        if(_isLast)
        {
            pos = _path02.point(_per);
        }
        else
        {
            pos = _path01.point(_per);
        }
        // Only the y of the path point is taken, so the camera moves vertically.
        tran.position = new Vector3(tran.localPosition.x, pos.y,tran.localPosition.z);
    }
#endregion
    /// <summary>
    /// Tweens the camera's y straight to the target at 6 units per second, ignoring the paths; y 0
    /// to y 12 takes 2 seconds, which is returned.
    /// </summary>
    public float CameraMovefromAnyPos(Transform tran, Vector3 _currentPos, Vector3 _targetPos)
    {
        _camera = tran;
        float _perTime = Mathf.Abs(_targetPos.y - _currentPos.y) / 6f;
        LeanTween.value (gameObject, OnCameraMovePosUpdate, _currentPos.y, _targetPos.y, _perTime);
        return _perTime;
    }
 private void OnCameraMovePosUpdate(float value)
    {
        SetCameraMovePos(_camera, value);
    }
    private void SetCameraMovePos(Transform tran, float _per)
    {
        _backGroundControl.CreateBGTexture();
        tran.position = new Vector3(tran.localPosition.x, _per,tran.localPosition.z);
    }
    /// <summary>
    /// Puts the transform on the path matching its id, then centres it horizontally and flattens z
    /// in local space.
    /// </summary>
    public void SetMiddlePos(string _id, Transform tran, float _per)
    {
        if (int.Parse (_id) < 97) 
        {
            tran.position = _path01.point (_per);
        }
        else
        {
            tran.position = _path02.point(_per);
        }
        tran.localPosition = new Vector3(0, tran.localPosition.y, 0f);
    }
}
