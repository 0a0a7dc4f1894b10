/*
 * Shows a count of stars by enabling the first sprites under a parent and hiding the rest; Awake
 * gathers the sprites once and they start hidden.
 */
using UnityEngine;

public class StarComponent : GameBaseComponent
{

    //====================================================================
    //public fields:
    public Transform _starParent = null;

    //====================================================================
    //private fields:
    private UISprite[] _starsTextures = null;

    //====================================================================
    //functions:
    protected override void Awake()
    {
        base.Awake();

        if (_starParent != null)
        {
            if (_starsTextures == null || _starsTextures.Length == 0)
            {
                // The sprites follow hierarchy order, which decides which ones light first.
                _starsTextures = _starParent.GetComponentsInChildren<UISprite>();
            }
        }

        UpdateStars(0);
    }

    public void UpdateStars(int count)
    {
        // Without a parent no sprites were collected, and every call returns here.
        if (_starsTextures == null)
            return;

        //if pass 0
        for (int i = 0; i < _starsTextures.Length; i++)
        {
            _starsTextures[i].enabled = false;
        }

        if (count <= 0)
            return;

        // The count is capped by the sprites available: a count of 5 with three sprites lights
        // three.
        var starCount = Mathf.Min(count, _starsTextures.Length);
        for (int i = 0; i < starCount; i++)
        {
            _starsTextures[i].enabled = true;
        }
    }

}
