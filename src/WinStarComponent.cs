/*
 * Plays the win-screen star reveal. Awake finds the StarParent child and collects and sorts its
 * background sprites left to right. UpdateStars schedules one star every 0.7 seconds. Each star
 * plays its numbered sound, appears 120 wider and shrinks back in 0.08 seconds, then gets a shine
 * effect in OnStarComplete.
 */
using UnityEngine;
using System.Collections;


public class WinStarComponent : GameBaseComponent
{

    //====================================================================
    //private fields:
    private Transform _starParent = null;

    private UISprite[] _starsBGTextures = null;

    /// <summary>
    /// Star sprites set in the inspector; index j pairs with the sound "Star" j+1.
    /// </summary>
    [SerializeField]
    private UISprite[] _starsTextures = null;

    //====================================================================
    //functions:
    protected override void Awake()
    {
        base.Awake();

        _starParent = _transform.FindChild("StarParent");

        if (_starsBGTextures == null || _starsBGTextures.Length == 0)
        {
            _starsBGTextures = _starParent.GetComponentsInChildren<UISprite>();
        }
        // Sorting makes index 0 the leftmost sprite.
        BubbleSort();

        // With 0, UpdateStars returns at once.
        UpdateStars(0);
    }

    //bubble sort by x position
    private void BubbleSort()
    {
        for (int i = 0; i < _starsBGTextures.Length; i++)
        {
            // After pass i, the i largest x values are already at the end, so the inner loop stops
            // short of them.
            for (int j = 0; j < _starsBGTextures.Length - 1 - i; j ++)
            {
                if (_starsBGTextures[j].transform.position.x > _starsBGTextures[j + 1].transform.position.x)
                {
                    var _temp = _starsBGTextures[j];
                    _starsBGTextures[j] = _starsBGTextures[j + 1];
                    _starsBGTextures[j + 1] = _temp;
                }

            }
        }
    }

    public void UpdateStars(int count)
    {
        if (_starsBGTextures == null)
            return;

        //if pass 0
        if (count <= 0)
            return;

        // The count is capped by the number of background sprites: a count of 5 with three
        // backgrounds schedules three stars.
        var starCount = Mathf.Min(count, _starsBGTextures.Length);
        for (int i = 0; i < starCount; i++)
        {
            // Each iteration gets its own copy, so each delayed callback uses its own index rather
            // than the loop variable's final value.
            int j = i;
            // For three stars the delays are 0, 0.7 and 1.4 seconds.
            ScheduledTaskManager.main.WaitFor(j * 0.7f).Then(() =>
                {
                    SoundManager.PlaySFX(SoundManager.LoadFromGroup("Star" + (j + 1)));

                    Hashtable hash = new Hashtable();
                    hash.Add("tranObj", _starsTextures[j].transform);

                    // The original width is saved: 100 becomes 220 and then tweens back to 100.
                    int _num = _starsTextures[j].width;

                    _starsTextures[j].width += 120;

                    _starsTextures[j].gameObject.SetActive(true);

                    // The hash carries the star's transform to UpdateWidth and OnStarComplete.
                    LeanTween.value(
                    _starsTextures[j].gameObject,
                    UpdateWidth, _starsTextures[j].width, _num,
                    0.08f).setOnUpdateParam(hash).setOnComplete(OnStarComplete).setOnCompleteParam(hash);
                }
            );
        }
    }

    private void UpdateWidth(float val, object hash)
    {
        Hashtable _table = hash as Hashtable;
        Transform _tran = _table["tranObj"] as Transform;

        // The tweened value is truncated to an int width.
        _tran.GetComponent<UISprite>().width = (int)val;
    }

    private void OnStarComplete(object hash)
    {
        Hashtable _table = hash as Hashtable;
        Transform _tran = _table["tranObj"] as Transform;

        // The shine effect is parented to the star and reset to its local origin, so it stays on
        // the star.
        GameObject effectObj = EffectLibrary.GetInstance().ShowStarShineEffect(_tran.position);
        effectObj.transform.parent = _tran;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localScale = Vector3.one;
        effectObj.transform.localEulerAngles = Vector3.zero;
    }
}
