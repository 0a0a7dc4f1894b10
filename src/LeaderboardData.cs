/// <summary>
/// One row of a level's leaderboard: rank (from 1), the player's social id, name and best score.
/// </summary>
public class LeaderboardData
{
	public int rank;
	public string openid;
	public string nickname;
	public int score;
}
