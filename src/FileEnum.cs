/// <summary>
/// Save-file names used by EasySaveManager.
/// </summary>
public enum FileEnum
{
	PlayerInfo,
	CommonInfo
}
