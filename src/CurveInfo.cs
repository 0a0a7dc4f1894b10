using UnityEngine;

/// <summary>
/// What an animation helper of GameBaseComponent moves: the target, the curve that shapes the
/// motion (none means linear), its length and delay in seconds, and the start and end values.
/// </summary>
public class CurveInfo
{
	public Transform tranObj;
	public AnimationCurve curveObj;
	public float timeObj;
	public float delayObj;
	public float fromValue;
	public float toValue;
}
