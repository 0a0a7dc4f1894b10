/// <summary>
/// A friend's place on the map: their social id and the last level they reached.
/// </summary>
public class FriendsPosInfo
{
	public string openid;
	public string lastLevel;
}
