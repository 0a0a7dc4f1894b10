using UnityEngine;

/// <summary>
/// Base of the game's UI components and panels: the cached transform, the single-tap gate, the
/// click dispatch and the show/hide and animation helpers they share.
/// </summary>
public abstract class GameBaseComponent : MonoBehaviour
{
	protected Transform _transform;

	/// <summary>
	/// Cleared by a handler that must run once; GameBasePanel.Open sets it again.
	/// </summary>
	protected bool canClickOrDrag = true;

	protected virtual void Awake()
	{
		_transform = transform;
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// The click dispatcher that each component overrides; it applies its own canClickOrDrag gate.
	/// </summary>
	protected virtual void EventButtonGroup(GameObject go)
	{
	}

	protected void OnClickEvent(GameObject go)
	{
		EventButtonGroup(go);
	}

	protected void OnDragEvent(GameObject go, Vector2 delta)
	{
	}

	/// <summary>
	/// Shows or hides a UI subtree without deactivating it: every widget, collider and renderer
	/// under t, t included, is enabled or disabled, so tweens and scheduled code keep running.
	/// </summary>
	protected void WidgetEnable(Transform t, bool isShow)
	{
		if(t == null)
		{return;}
		foreach(UIWidget w in t.GetComponentsInChildren<UIWidget>(true))
		{
			w.enabled = isShow;
		}
		foreach(Collider c in t.GetComponentsInChildren<Collider>(true))
		{
			c.enabled = isShow;
		}
		foreach(Renderer r in t.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = isShow;
		}
	}

	protected void CancelPlayLeanTween(GameObject go)
	{
		LeanTween.cancel(go);
	}

	protected bool IsCurving(GameObject go)
	{
		return LeanTween.isTweening(go);
	}

	/// <summary>
	/// An endless scale pulse: the curve, over timeObj seconds, there and back again, until
	/// CancelPlayLeanTween stops it.
	/// </summary>
	protected void PlayCurveLoop(CurveInfo info)
	{
		Transform tran = info.tranObj;
		AnimationCurve curve = info.curveObj;
		LeanTween.value(tran.gameObject, delegate(float v) {
			tran.localScale = Vector3.one * (curve == null ? 1f : curve.Evaluate(v));
		}, 0f, 1f, info.timeObj).setLoopPingPong();
	}

	/// <summary>
	/// Pops a goal-score label up over timeObj seconds, holds it, then closes it again.
	/// </summary>
	protected void PlayStarScore(CurveInfo info)
	{
		Transform tran = info.tranObj;
		tran.localScale = Vector3.zero;
		LeanTween.scale(tran.gameObject, Vector3.one, info.timeObj);
		LeanTween.value(tran.gameObject, delegate(float v) {}, 0f, 1f, 1.5f).setDelay(info.timeObj).setOnComplete(delegate() {
			TextMeshProController label = tran.GetComponent<TextMeshProController>();
			if(label != null)
			{
				label.IsOpen = false;
			}
		});
	}

	/// <summary>
	/// Tweens tranObj's local x from fromValue to toValue over timeObj, eased by curveObj.
	/// </summary>
	protected void MoveHorizontalTranByCurve(CurveInfo info)
	{
		Transform tran = info.tranObj;
		TweenByCurve(info, delegate(float v) { tran.localPosition = new Vector3(v, tran.localPosition.y, tran.localPosition.z); });
	}

	/// <summary>
	/// Tweens tranObj's local y from fromValue to toValue over timeObj, eased by curveObj.
	/// </summary>
	protected void MoveVerticalTran(CurveInfo info)
	{
		Transform tran = info.tranObj;
		TweenByCurve(info, delegate(float v) { tran.localPosition = new Vector3(tran.localPosition.x, v, tran.localPosition.z); });
	}

	/// <summary>
	/// Tweens the y offset of tranObj's UIAnchor (a top bar).
	/// </summary>
	protected void MoveAnchorByTop(CurveInfo info)
	{
		UIAnchor anchor = info.tranObj.GetComponent<UIAnchor>();
		if(anchor == null)
		{return;}
		TweenByCurve(info, delegate(float v) { anchor.pixelOffset = new Vector2(anchor.pixelOffset.x, v); });
	}

	/// <summary>
	/// Tweens the y offset of tranObj's UIAnchor (a bottom bar).
	/// </summary>
	protected void MoveAnchorByButtom(CurveInfo info)
	{
		MoveAnchorByTop(info);
	}

	/// <summary>
	/// Tweens the alpha of tranObj's widget or panel.
	/// </summary>
	protected void PlayAlphaByCurve(CurveInfo info)
	{
		UIRect rect = info.tranObj.GetComponent<UIRect>();
		if(rect == null)
		{return;}
		TweenByCurve(info, delegate(float v) { rect.alpha = v; });
	}

	private void TweenByCurve(CurveInfo info, System.Action<float> apply)
	{
		if(info.tranObj == null)
		{return;}
		LTDescr tween = LeanTween.value(info.tranObj.gameObject, apply, info.fromValue, info.toValue, info.timeObj).setDelay(info.delayObj);
		if(info.curveObj != null)
		{
			tween.setEase(info.curveObj);
		}
	}
}
