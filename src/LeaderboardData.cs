/// <summary>
/// One row of a level's leaderboard from the server.
/// </summary>
public class LeaderboardData
{
	public int rank;
	public string openid;
	public string nickName;
	public int score;
}
