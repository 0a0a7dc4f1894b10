using UnityEngine;

/// <summary>
/// Shows floating score popups: a text at the popup's position that rises and goes when its
/// time is over.
/// </summary>
public class ShowScore
{
	public void Show(FloatScoreData data)
	{
		GameObject go = new GameObject("FloatScore");
		go.transform.position = data.position;
		go.AddComponent<tk2dTextMesh>().text = data.content;
		Object.Destroy(go, data.fadeInTime + data.displayTime + data.fadeOutTime);
	}
}
