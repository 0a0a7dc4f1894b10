using UnityEngine;

/// <summary>
/// A player's avatar on the map, the own one or a friend's, with their picture.
/// </summary>
public class PlayerPosInfo : MonoBehaviour
{
	public string playerID;
	public UITexture _picture;

	public Texture2D PlayerPicture
	{
		set
		{
			if(_picture != null)
			{
				_picture.mainTexture = value;
			}
		}
	}
}
