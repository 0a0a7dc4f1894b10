/// <summary>
/// Where a friend is on the map: their open id and the last level they reached.
/// </summary>
public class FriendsPosInfo
{
	public string openid;
	public string lastLevel;
}
