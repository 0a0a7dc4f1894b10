using UnityEngine;

/// <summary>
/// Base of every panel. PanelController calls Open each time the panel is shown, after Awake and
/// before Start, and Close when it hides it. Panels also share the loading spinner and the
/// exception toast.
/// </summary>
public abstract class GameBasePanel : GameBaseComponent
{
	/// <summary>
	/// True while an exception toast shows.
	/// </summary>
	protected bool isExcPlaying = false;

	private Transform _loadingEffect;

	public virtual void Open(WindowInfo info)
	{
		canClickOrDrag = true;
	}

	public virtual void Close()
	{
	}

	/// <summary>
	/// Creates the panel's spinner under parent, once, and hides it.
	/// </summary>
	protected void GetLoadingEffect(Transform parent)
	{
		if(_loadingEffect != null || parent == null)
		{return;}
		Transform prefab = GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/LoadingEffect");
		_loadingEffect = GameObjectUtil.InstantiateObject(prefab);
		_loadingEffect.parent = parent;
		_loadingEffect.localPosition = Vector3.zero;
		_loadingEffect.localRotation = Quaternion.identity;
		_loadingEffect.localScale = Vector3.one;
		_loadingEffect.gameObject.SetActive(false);
	}

	protected void SetLoadingEffectEnable(bool isShow)
	{
		if(_loadingEffect != null)
		{
			_loadingEffect.gameObject.SetActive(isShow);
		}
	}

	/// <summary>
	/// Shows the localized message for e in the toast, pops it up and hides it two seconds later.
	/// A missing toast shows nothing.
	/// </summary>
	protected void PlayException(ExceptionTran t, ExceptionEnum e)
	{
		if(t == null)
		{return;}
		CloseExcepDirectly(t);
		isExcPlaying = true;
		if(t.label != null)
		{
			t.label.text = Language.Get("Exception." + e.ToString());
		}
		WidgetEnable(t.transform, true);
		t.transform.localScale = Vector3.zero;
		LeanTween.scale(t.gameObject, Vector3.one, 0.2f);
		LeanTween.value(t.gameObject, delegate(float v) {}, 0f, 1f, 2f).setDelay(0.2f).setOnComplete(delegate() {
			CloseExcepDirectly(t);
		});
	}

	protected void CloseExcepDirectly(ExceptionTran t)
	{
		if(t == null)
		{return;}
		LeanTween.cancel(t.gameObject);
		t.transform.localScale = Vector3.one;
		WidgetEnable(t.transform, false);
		isExcPlaying = false;
	}

	/// <summary>
	/// The language button: panels that show it override this.
	/// </summary>
	protected virtual void ChangeLanguageHandle(GameObject go)
	{
	}
}
