/// <summary>
/// Game config files under Resources/GameConfig, by name.
/// </summary>
public enum GameConfigEnum
{
	Default
}
