using UnityEngine;

/// <summary>
/// A floating score popup: its text, where it shows, for which blocker, and how it grows, rises,
/// fades in, stays and fades out.
/// </summary>
public class FloatScoreData
{
	public string content = "";
	public Vector3 position;
	public Blocker blocker;
	public float sizeFactor;
	public float floatSpeed;
	public float fadeInTime;
	public float displayTime;
	public float fadeOutTime;

	public FloatScoreData Clone()
	{
		return (FloatScoreData)MemberwiseClone();
	}
}
