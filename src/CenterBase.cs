/// <summary>
/// Base of the data centers: they work on the game config manager's settings.
/// </summary>
public abstract class CenterBase
{
	protected GameConfigManager currentGameConfigManager;

	protected GameConfigManager GetGameConfigManager()
	{
		return GameConfigManager.Instance;
	}
}
