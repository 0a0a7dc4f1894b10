using UnityEngine;

/// <summary>
/// The level's end music: a win or a loss tune.
/// </summary>
public class SoundTest
{
	private static SoundTest _instance;

	public static SoundTest Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new SoundTest();
			}
			return _instance;
		}
	}

	public void OnWin()
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Win"));
	}

	public void OnLose()
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Lose"));
	}
}
