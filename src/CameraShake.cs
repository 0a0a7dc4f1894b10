using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: for shakeCount frames the camera is moved off its rest position by
/// up to amplitude on each axis, then put back.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public int shakeCount;
	public float amplitude;

	private int _framesLeft;
	private Vector3 _restPosition;

	public void Shake()
	{
		if(_framesLeft == 0)
		{
			_restPosition = transform.localPosition;
		}
		_framesLeft = shakeCount;
	}

	void Update()
	{
		if(_framesLeft == 0)
		{
			return;
		}
		_framesLeft--;
		transform.localPosition = _framesLeft == 0 ? _restPosition : _restPosition + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
	}
}
