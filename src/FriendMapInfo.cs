/*
 * Groups a friend id with a position and an NGUI label.
 */
using UnityEngine;

public class FriendMapInfo
{
	public string friendId;
	public Vector3 infoPos;
	public UILabel mapLabel;
}
