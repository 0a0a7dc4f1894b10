using UnityEngine;

/// <summary>
/// A row of a level's leaderboard: rank, name, score and picture.
/// </summary>
public class LeaderboardComponent : GameBaseComponent
{
	public TextMeshProController _rankLabel;
	public TextMeshProController _nameLabel;
	public TextMeshProController _scoreLabel;
	public UITexture _picture;

	public LeaderboardData info;

	public Texture2D PlayerPicture
	{
		set { _picture.mainTexture = value; }
	}

	public void UpdateComponent(LeaderboardData data)
	{
		info = data;
		_rankLabel.text = data.rank.ToString();
		_nameLabel.text = data.nickname;
		_scoreLabel.text = data.score.ToString();
	}
}
