using UnityEngine;

/// <summary>
/// A bar in a battle level: the princess's or the witch's blood, or their anger. Its fill moves
/// to each new value at _moveSpeed units a second.
/// </summary>
public class LabelUpTool : MonoBehaviour
{
	public UISprite _filled;

	/// <summary>
	/// Units a second the bar moves.
	/// </summary>
	public float _moveSpeed = 60f;

	private float _current;
	private int _full = 1;

	void Awake()
	{
		_current = _filled.fillAmount;
	}

	/// <summary>
	/// Adds delta (a hit is negative) to a bar whose full value is max.
	/// </summary>
	public void AddStateObj(float delta, float max)
	{
		if(max <= 0)
		{return;}
		MoveTo(Mathf.Clamp01(_current + delta / max), Mathf.Abs(delta) / _moveSpeed);
	}

	/// <summary>
	/// Sets the anger bar to value out of full, at speed units a second.
	/// </summary>
	public void AddToCurrentValueDir(int value, int full, int speed)
	{
		_full = Mathf.Max(1, full);
		float target = Mathf.Clamp01(value / (float)_full);
		MoveTo(target, Mathf.Abs(target - _current) * _full / Mathf.Max(1, speed));
	}

	/// <summary>
	/// Empties the anger bar; returns the seconds it takes.
	/// </summary>
	public float ClearAngerInfo()
	{
		float time = _current * _full / _moveSpeed;
		MoveTo(0f, time);
		return time;
	}

	private void MoveTo(float target, float time)
	{
		LeanTween.cancel(gameObject);
		_current = target;
		LeanTween.value(gameObject, delegate(float v) { _filled.fillAmount = v; }, _filled.fillAmount, target, time);
	}
}
