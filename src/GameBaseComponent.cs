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
	/// Tweens a value from fromValue to toValue over timeObj after delayObj, shaped by curveObj
	/// (linear without one), handing each step to apply.
	/// </summary>
	private LTDescr TweenValue(CurveInfo info, System.Action<float> apply)
	{
		LTDescr d = LeanTween.value(info.tranObj.gameObject, apply, info.fromValue, info.toValue, info.timeObj).setDelay(info.delayObj);
		if(info.curveObj != null)
		{
			d.setEase(info.curveObj);
		}
		return d;
	}

	protected void MoveVerticalTran(CurveInfo info)
	{
		Transform tran = info.tranObj;
		TweenValue(info, delegate(float v) {
			tran.localPosition = new Vector3(tran.localPosition.x, v, tran.localPosition.z);
		});
	}

	protected void MoveHorizontalTranByCurve(CurveInfo info)
	{
		Transform tran = info.tranObj;
		TweenValue(info, delegate(float v) {
			tran.localPosition = new Vector3(v, tran.localPosition.y, tran.localPosition.z);
		});
	}

	protected void MoveAnchorByTop(CurveInfo info)
	{
		UIAnchor anchor = info.tranObj.GetComponent<UIAnchor>();
		TweenValue(info, delegate(float v) {
			if(anchor != null)
			{
				anchor.pixelOffset.y = v;
			}
		});
	}

	protected void MoveAnchorByButtom(CurveInfo info)
	{
		MoveAnchorByTop(info);
	}

	protected void MoveAnchorByRight(CurveInfo info)
	{
		UIAnchor anchor = info.tranObj.GetComponent<UIAnchor>();
		TweenValue(info, delegate(float v) {
			if(anchor != null)
			{
				anchor.pixelOffset.x = v;
			}
		});
	}

	protected void PlayAlphaByCurve(CurveInfo info)
	{
		UIRect rect = info.tranObj.GetComponent<UIRect>();
		TweenValue(info, delegate(float v) {
			if(rect != null)
			{
				rect.alpha = v;
			}
		});
	}

	/// <summary>
	/// Scales tranObj by the curve over timeObj after delayObj: the curve itself grows or shrinks.
	/// </summary>
	protected void PlayCurveByScale(CurveInfo info)
	{
		Transform tran = info.tranObj;
		AnimationCurve curve = info.curveObj;
		LeanTween.value(tran.gameObject, delegate(float v) {
			tran.localScale = Vector3.one * (curve == null ? v : curve.Evaluate(v));
		}, 0f, 1f, info.timeObj).setDelay(info.delayObj);
	}

	/// <summary>
	/// The step of a LeanTween.value whose parameter holds the widget under "tranObj": its top
	/// anchor moves to v.
	/// </summary>
	protected void UpdateTopValueByAnchor(float v, object hash)
	{
		Transform tran = (Transform)((System.Collections.Hashtable)hash)["tranObj"];
		tran.GetComponent<UIWidget>().topAnchor.absolute = (int)v;
	}

	/// <summary>
	/// Turns every collider under t (t included) on or off.
	/// </summary>
	protected void ColliderEnable(Transform t, bool on)
	{
		foreach(Collider c in t.GetComponentsInChildren<Collider>(true))
		{
			c.enabled = on;
		}
	}

	/// <summary>
	/// Slides the aim banner sideways by delta from where it is, over timeObj after delayObj.
	/// </summary>
	protected void AimGroupAnimation(CurveInfo info, float delta)
	{
		Transform tran = info.tranObj;
		float from = tran.localPosition.x;
		LeanTween.value(tran.gameObject, delegate(float v) {
			tran.localPosition = new Vector3(v, tran.localPosition.y, tran.localPosition.z);
		}, from, from + delta, info.timeObj).setDelay(info.delayObj);
	}
}
