/*
 * Drives a score bar that fills toward the third goal and marks three goals along a curve.
 * SetStarPos stores the goals and places the goal buttons on a Bezier path built in Awake.
 * UpdateScoreProcess tweens the bar from the last shown score, and each tween step goes to
 * UpdateScore, which sets the fill and passes the whole score to UpdateStarCount. That method
 * raises the star level, and AchieveStar lights sprites, plays a sound and attaches an effect.
 * Clicking a goal button opens its score label with a short curve.
 */
using UnityEngine;

/// <summary>
/// The values 0 to 3 equal star counts, so UpdateStarCount casts its int level straight to this
/// type.
/// </summary>
public enum StarStageEnum
{
    NoStar,
    OneStar,
    TwoStar,
    ThreeStar,

}

public class ScoreProcessComponent : GameBaseComponent
{

    //====================================================================
    //public fields:
    public UISprite _scoreFilled = null;

    public Transform _starGroupTran = null;

    public Transform _oneStarButton = null;
    public Transform _twoStarButton = null;
    public Transform _threeStarButton = null;

    public TextMeshProController _oneStarLabel = null;
    public TextMeshProController _twoStarLabel = null;
    public TextMeshProController _threeStarLabel = null;

    public UISprite _oneStar = null;
    public UISprite _twoStar = null;
    public UISprite _threeStar = null;

    public LeanTweenPath tweenPath = null;

    //====================================================================
    //private fields:
    private int _oneStarScore;
    private int _twoStarScore;
    private int _threeStarScore;

    /// <summary>
    /// Highest level reached; once it is 3, UpdateStarCount stops checking. _currentStar holds the
    /// last level announced, so AchieveStar runs once per change.
    /// </summary>
    private int _achieveStar = 0;
    private int _currentStar = 0;

    /// <summary>
    /// Last score shown on the bar. It is updated on every tween step, so a new tween starts where
    /// the previous one was cut off.
    /// </summary>
    private int _currentScore = 0;

    private LTBezierPath _path = null;

    /// <summary>
    /// Score units per second for the bar; a change of 5000 takes 0.5 seconds.
    /// </summary>
    private float _moveSpeed = 10000f;
    //====================================================================
    //functions:
    protected override void Awake()
    {
        base.Awake();
        // The path points come from the scene's LeanTweenPath. SetStarPosByPath samples this
        // curve, so it must exist before SetStarPos is called.
        _path = new LTBezierPath(tweenPath.vec3);
        _scoreFilled.fillAmount = 0;

        _achieveStar = 0;
        _currentStar = 0;
    }

    protected override void Start()
    {
        base.Start();

        _oneStarLabel.IsOpen = false;
        _twoStarLabel.IsOpen = false;
        _threeStarLabel.IsOpen = false;
        // Star sprites stay hidden until AchieveStar enables them.
        _oneStar.enabled = false;
        _twoStar.enabled = false;
        _threeStar.enabled = false;
        UIEventListener.Get(_oneStarButton.gameObject).onClick += OneStarHandle;
        UIEventListener.Get(_twoStarButton.gameObject).onClick += TwoStarHandle;
        UIEventListener.Get(_threeStarButton.gameObject).onClick += ThreeStarHandle;
    }

    /// <summary>
    /// _per is a 0 to 1 fraction along the path. The sampled point is used as a local position,
    /// with z forced to 0 to keep the button in the UI plane.
    /// </summary>
    private void SetStarPosByPath(Transform tran, float _per)
    {
        tran.localPosition = _path.point(_per);
        tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y, 0);
    }

    public void SetStarPos(int oneStar, int twoStar, int threeStar)
    {
        // Without the bar nothing is stored, so the goals keep their previous values.
        if (_scoreFilled == null) return;   //testcode
        _oneStarScore = oneStar;
        _oneStarLabel.text = oneStar.ToString();
        _twoStarScore = twoStar;
        _twoStarLabel.text = twoStar.ToString();
        _threeStarScore = threeStar;
        _threeStarLabel.text = threeStar.ToString();
        SetStarPosByPath(_threeStarButton, 1);
        // Each lower goal sits at its share of the top goal: with goals 1000, 2000 and 4000 the
        // buttons land at 0.25, 0.5 and 1 along the path.
        SetStarPosByPath(_twoStarButton, twoStar * 1.0f / threeStar * 1.0f);
        SetStarPosByPath(_oneStarButton, oneStar * 1.0f / threeStar * 1.0f);
        var starOffsetY = _threeStarButton.transform.localPosition.y;
        // The three buttons are then shifted together so the three-star button ends at local
        // (53.3, 16). A button sampled at (200, 40) gives offsets 146.7 and 24, and all three move
        // by that amount, which keeps their spacing.
        starOffsetY -= 16;
        var starOffsetX = _threeStarButton.transform.localPosition.x;
        starOffsetX -= 53.3f;
        _threeStarButton.transform.localPosition = new Vector3(_threeStarButton.transform.localPosition.x - starOffsetX, _threeStarButton.transform.localPosition.y - starOffsetY, 0);
        _twoStarButton.transform.localPosition = new Vector3(_twoStarButton.transform.localPosition.x - starOffsetX, _twoStarButton.transform.localPosition.y - starOffsetY, 0);
        _oneStarButton.transform.localPosition = new Vector3(_oneStarButton.transform.localPosition.x - starOffsetX, _oneStarButton.transform.localPosition.y - starOffsetY, 0);
    }

    public void UpdateScoreProcess(int score)
    {
        var _time = Mathf.Abs(score - _currentScore) / _moveSpeed;

        // Cancelling the running tween on the bar keeps two tweens from writing the fill at once.
        LeanTween.cancel(_scoreFilled.gameObject);
        LeanTween.value(_scoreFilled.gameObject, UpdateScore, _currentScore, score, _time);
    }

    private void UpdateScore(float score)
    {
        // The fill is measured against the three-star goal, so reaching that goal fills the bar
        // completely.
        float rate = score / (float)_threeStarScore;
        _scoreFilled.fillAmount = rate;

        // The score is truncated to an int before it is stored and compared with the goals.
        int result =  (int)score;
        _currentScore = result;

        UpdateStarCount(result);
    }

    private void UpdateStarCount(int _score)
    {
        // Goals are checked from highest to lowest, so a jump from 0 past the second goal lights
        // two stars in one call, with a single sound and effect. A score below the first goal
        // changes nothing. While the level is under 3, a lower score can lower _achieveStar and
        // announce the lower level again.
        if (_achieveStar < 3)
        {
            if (_score >= _threeStarScore)
            {
                _achieveStar = 3;

                if(_currentStar != _achieveStar)
                {
                    _currentStar = _achieveStar;
                    AchieveStar((StarStageEnum)_achieveStar);
                }
            }
            else if (_score >= _twoStarScore)
            {
                _achieveStar = 2;

                if (_currentStar != _achieveStar)
                {
                    _currentStar = _achieveStar;
                    AchieveStar((StarStageEnum)_achieveStar);
                }
            }
            else if (_score >= _oneStarScore)
            {
                _achieveStar = 1;

                if (_currentStar != _achieveStar)
                {
                    _currentStar = _achieveStar;
                    AchieveStar((StarStageEnum)_achieveStar);
                }
            }
        }
    }

    private void AchieveStar(StarStageEnum _enum)
    {
        // Each stage enables every sprite up to its own and disables the ones above it.
        if(_enum == StarStageEnum.OneStar)
        {
            _oneStar.enabled = true;
            _twoStar.enabled = false;
            _threeStar.enabled = false;
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("GetStar"));

            // The effect is parented to the goal button and reset to its local origin, scale and
            // rotation, so it sits on the button and moves with it.
            GameObject effectObj = EffectLibrary.GetInstance().ShowFlickerEffect(_oneStarButton.position);
            effectObj.transform.parent = _oneStarButton;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            effectObj.transform.localEulerAngles = Vector3.zero;
        }
        else if(_enum == StarStageEnum.TwoStar)
        {
            _oneStar.enabled = true;
            _twoStar.enabled = true;
            _threeStar.enabled = false;
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("GetStar"));

            GameObject effectObj = EffectLibrary.GetInstance().ShowFlickerEffect(_twoStarButton.position);
            effectObj.transform.parent = _twoStarButton;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            effectObj.transform.localEulerAngles = Vector3.zero;
        }
        else if (_enum == StarStageEnum.ThreeStar)
        {
            _oneStar.enabled = true;
            _twoStar.enabled = true;
            _threeStar.enabled = true;
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("GetStar"));

            GameObject effectObj = EffectLibrary.GetInstance().ShowFlickerEffect(_threeStarButton.position);
            effectObj.transform.parent = _threeStarButton;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            effectObj.transform.localEulerAngles = Vector3.zero;
        }
    }

    private void OneStarHandle(GameObject go)
    {
        // A label whose curve is still playing ignores further clicks.
        if (IsCurving(_oneStarLabel.gameObject)) return;
        _oneStarLabel.IsOpen = true;

        CurveInfo _info = new CurveInfo();
        _info.tranObj = _oneStarLabel.transform;
        _info.timeObj = 0.1f;
        PlayStarScore(_info);
    }

    private void TwoStarHandle(GameObject go)
    {
        if (IsCurving(_twoStarLabel.gameObject)) return;
        _twoStarLabel.IsOpen = true;

        CurveInfo _info = new CurveInfo();
        _info.tranObj = _twoStarLabel.transform;
        _info.timeObj = 0.1f;
        PlayStarScore(_info);
    }

    private void ThreeStarHandle(GameObject go)
    {
        if (IsCurving(_threeStarLabel.gameObject)) return;
        // Only the three-star button plays the star sound on click.
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("GetStar"));
        _threeStarLabel.IsOpen = true;
        CurveInfo _info = new CurveInfo();
        _info.tranObj = _threeStarLabel.transform;
        _info.timeObj = 0.1f;
        PlayStarScore(_info);
    }
}
