/*
 * Runs the settings panel: a settings button slides a group open or shut by moving its top anchor,
 * and the panel's buttons toggle music, sound and notifications or ask to quit. Start brings the
 * sound mute state in line with the saved player settings and hooks every button's click and drag
 * to base handlers. EventButtonGroup routes the pressed object to its action. Each toggle saves
 * the changed setting through GameManager and locks itself for clickCoolDown seconds. The slide
 * locks the settings and cancel buttons until its tween completes and OpenSettingCollider restores
 * them.
 */
using UnityEngine;
using System.Collections;

public class SettingComponent : GameBaseComponent
{
    //====================================================================
    //public fields:
    public Transform _settingGroup = null;

    public Transform _musicButton = null;
    public Transform _soundButton = null;
    public Transform _notifyButton = null;
    public Transform _settingButton = null;
    public Transform _cancelButton = null;
    public Transform quitButton = null;

    public UISprite _settingButtonSprite = null;
    public UISprite _musicMute = null;
    public UISprite _soundMute = null;
    public UISprite _notifyEnable = null;

    public UISprite background;

    //====================================================================
    //private fields:
    private bool setting = false;
    /// <summary>
    /// Distance the top anchor moves on each open or close; Start sets it by platform.
    /// </summary>
    private float height;

    //notify events
    private bool canNotify = false;

    //toggle music events
    private bool canToggleMusic = false;

    //toggle sound events
    private bool canToggleSFX = false;

    //quit events
    private bool canQuit = false;

    /// <summary>
    /// Replaced by 0.3 in Start before any click can use it.
    /// </summary>
    private float clickCoolDown = 0.6f;


    //====================================================================
    //functions:
    protected override void Awake ()
    {
        base.Awake();
    }
    
    protected override void Start ()
    {
        base.Start();

        GameManager.SettingEnableStruct _settingStruct = GameManager.Instance().GetPlayerSetting();

        // The saved flag and the mute state disagree exactly when soundEnable equals IsSFXMuted,
        // for example enabled while muted. MuteSFX is called only in that case, and the music
        // check below works the same way.
        if (_settingStruct.soundEnable == SoundManager.IsSFXMuted())
        {
            SoundManager.MuteSFX();
        }
            

        if (_settingStruct.musicEnable == SoundManager.IsMusicMuted())
        {
            SoundManager.MuteMusic();
        }
            

        // This sprite is shown when notifications are off, the inverse of the saved flag.
        _notifyEnable.enabled = !_settingStruct.notifyEnable;

        _musicMute.enabled = SoundManager.IsMusicMuted();
        _soundMute.enabled = SoundManager.IsSFXMuted();

        quitButton.gameObject.SetActive(false);

        height = 850;

        // Off iPhone the quit button is shown, the background grows, and the panel slides 970
        // instead of 850 to make room for it.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            quitButton.gameObject.SetActive(true);
            background.height = 364;
            height = 970;
        }

        //events processed
        canClickOrDrag = true;
        canNotify = true;
        canQuit = true;
        canToggleMusic = true;
        canToggleSFX = true;

        clickCoolDown = 0.3f;

        // Click and drag both go to base handlers; EventButtonGroup then receives the object and
        // picks the action.
        UIEventListener.Get(_notifyButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_notifyButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_musicButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_musicButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_soundButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_soundButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_settingButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_settingButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_cancelButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_cancelButton.gameObject).onDrag += OnDragEvent;

        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            UIEventListener.Get(quitButton.gameObject).onClick += OnClickEvent;
            UIEventListener.Get(quitButton.gameObject).onDrag += OnDragEvent;
        }
	}

    protected override void EventButtonGroup(GameObject go)
    {
        // A null object is ignored, and an object matching no button does nothing.
        if (go == null) return;

        if (_notifyButton.gameObject == go)
        {
            Notify(go);
        }
        else if (_musicButton.gameObject == go)
        {
            ToggleMusic(go);
        }
        else if (_soundButton.gameObject == go)
        {
            ToggleSFX(go);
        }
        else if (_settingButton.gameObject == go)
        {
            SettingHandle(go);
        }
        else if (_cancelButton.gameObject == go)
        {
            CancelHandle(go);
        }
        else if (quitButton.gameObject == go)
        {
            Quit(go);
        }
    }

    private void Notify(GameObject go)
    {
        if (!canNotify) 
            return;
        canNotify = false;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        GameManager.SettingEnableStruct _settingStruct = GameManager.Instance().GetPlayerSetting();

        //revert setting
        _settingStruct.notifyEnable = _notifyEnable.enabled;
        // The sprite's current state becomes the new flag: a shown sprite, meaning notifications
        // are off, saves notifyEnable as true, and the sprite is then hidden.
        GameManager.Instance().SavePlayerSetting(_settingStruct);

        _notifyEnable.enabled = !_settingStruct.notifyEnable;

        // A scheduled task releases the flag after the cooldown, so repeat clicks within it are
        // dropped.
        ScheduledTaskManager.main.WaitFor(clickCoolDown).Then(() =>
        {
            canNotify = true;
        });
    }

    private void ToggleMusic(GameObject go)
    {
        if (!canToggleMusic) 
            return;
        canToggleMusic = false;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // MuteMusic's return value sets the icon, and the saved flag is the inverse of the
        // resulting mute state.
        _musicMute.enabled = SoundManager.MuteMusic();

        GameManager.SettingEnableStruct _settingStruct = GameManager.Instance().GetPlayerSetting();

        _settingStruct.musicEnable = !SoundManager.IsMusicMuted();

        GameManager.Instance().SavePlayerSetting(_settingStruct);

        ScheduledTaskManager.main.WaitFor(clickCoolDown).Then(() =>
        {
            canToggleMusic = true;
        });
    }

    private void ToggleSFX(GameObject go)
    {
        if (!canToggleSFX) 
            return;
        canToggleSFX = false;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // Same pattern as ToggleMusic, applied to sound effects.
        _soundMute.enabled = SoundManager.MuteSFX();

        GameManager.SettingEnableStruct _settingStruct = GameManager.Instance().GetPlayerSetting();

        _settingStruct.soundEnable = !SoundManager.IsSFXMuted();

        GameManager.Instance().SavePlayerSetting(_settingStruct);

        ScheduledTaskManager.main.WaitFor(clickCoolDown).Then(() =>
        {
            canToggleSFX = true;
        });
    }

    private void Quit(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // Quitting only opens the confirmation panel.
        PanelController.DisplayPanel(UIPanelEnum.SureLeavePanel);
    }

    private void CancelHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // Cancel closes the panel only while it is open; SettingHandle ignores its argument, so
        // null is fine.
        if (setting)
            SettingHandle(null);
    }

    private void ColliderEnable(Transform rootObj, bool enable)
    {
        if (rootObj == null)
            return;

        // GetComponentsInChildren includes the root's own collider and skips inactive objects.
        Collider[] _colliLst = rootObj.GetComponentsInChildren<Collider>();

        foreach (var _item in _colliLst)
        {
            _item.enabled = enable;
        }
    }

    private void SettingHandle(GameObject go)
    {
        // canClickOrDrag stays false until the slide tween finishes and OpenSettingCollider sets
        // it again.
        if(!canClickOrDrag)
            return;
        canClickOrDrag = false;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        CurveInfo _info = new CurveInfo();
        _info.tranObj = _settingGroup;
        _info.delayObj = 0.1f;
        _info.timeObj = 0.4f;

        if (setting)
        {
            setting = false;
            _settingButtonSprite.spriteName = "Pic_126";

            // Closing disables the cancel colliders at once. Opening leaves them off until the
            // tween completes.
            ColliderEnable(_cancelButton, false);

            // The negative distance moves the top anchor back by the same amount it moved on
            // opening.
            SettingAnimation(_info, -(height));
        }
        else
        {
            setting = true;
            _settingButtonSprite.spriteName = "Pic_126";

            SettingAnimation(_info, (height));
        }
    }

    private void OpenSettingCollider()
    {
        ColliderEnable(_settingButton, true);

        // Cancel colliders come back only if the panel ended open.
        if (setting)
            ColliderEnable(_cancelButton, true);

        canClickOrDrag = true;
    }

    protected void SettingAnimation(CurveInfo _info, float b)
    {
        // The settings button cannot be clicked during the slide.
        ColliderEnable(_settingButton, false);

        Hashtable hash = new Hashtable();
        hash.Add("tranObj", _info.tranObj);

        // The tween runs on the anchor's absolute offset: with a at 100 and height 970, it goes
        // from 100 to 1070 over 0.4 s after a 0.1 s delay. The hash tells UpdateTopValueByAnchor
        // which transform to move.
        float a = _info.tranObj.GetComponent<UIWidget>().topAnchor.absolute;

        LeanTween.value(_info.tranObj.gameObject, UpdateTopValueByAnchor, a, a + b, _info.timeObj).
            setOnUpdateParam(hash).setEase(LeanTweenType.easeInOutCirc).setDelay(_info.delayObj).setOnComplete(OpenSettingCollider);
    }
}
