/// <summary>
/// The signed-in account's lives: how many it has and its cap, saved in its PlayerInfo file. A new
/// account starts with a full set of five. Below the cap one life comes back every
/// Time_Config.lifeRecoverSeconds of game time; the count and the time left are saved with the
/// moment of saving, so time spent away counts too. Each second of the countdown is sent to the
/// panels as OnUpdateTimeToResumeLabel ("mm:ss"), and each change of the count as OnUpdateLivesLabel.
/// </summary>
public class EnergySystem
{
	private const int DEFAULT_ENERGY_SIZE = 5;

	private int _energyCount;
	private int _energySize;
	private bool _isNewEnergy;
	/// <summary>
	/// Seconds until the next life comes back; counts only while below the cap.
	/// </summary>
	private float _timeToResume;
	private int _shownSeconds = -1;

	private int RecoverSeconds
	{
		get { return ConfigContext.Instance.configFiles.WaitTime.lifeRecoverSeconds; }
	}

	public void DeserializeEnergy()
	{
		string account = ConnectionManager.Instance.Account;
		_isNewEnergy = !EasySaveManager.IsInfoExist(account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		if(_isNewEnergy){
			return;
		}
		_energyCount = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		_energySize = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "EnergySize");
		_timeToResume = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "EnergyTimeToResume");
		string savedAt = EasySaveManager.LoadString(account, FileEnum.PlayerInfo.ToString(), "EnergySavedAt");
		long away = 0;
		if(!string.IsNullOrEmpty(savedAt)){
			away = System.Math.Max(0L, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - long.Parse(savedAt));
		}
		Recover(away);
	}

	/// <summary>
	/// Gives an account that has no lives saved yet a full set, and saves it.
	/// </summary>
	public void InitNewEnergy()
	{
		if(!_isNewEnergy){
			return;
		}
		_isNewEnergy = false;
		_energySize = DEFAULT_ENERGY_SIZE;
		_energyCount = _energySize;
		SerializeEnergy();
	}

	public int GetCurrentEnergyCount()
	{
		return _energyCount;
	}

	public int GetCurrentEnergySize()
	{
		return _energySize;
	}

	public bool IsEnergySpaceFull()
	{
		return _energyCount >= _energySize;
	}

	/// <summary>
	/// Spends lives (never below none); the countdown starts when the count falls below the cap.
	/// </summary>
	public void RemoveEnergy(int count)
	{
		bool wasFull = IsEnergySpaceFull();
		_energyCount = System.Math.Max(0, _energyCount - count);
		if(wasFull && !IsEnergySpaceFull()){
			_timeToResume = RecoverSeconds;
		}
		Changed();
	}

	/// <summary>
	/// Gives lives; items and refunds may go past the cap.
	/// </summary>
	public void AddEnergy(int count)
	{
		_energyCount += count;
		Changed();
	}

	/// <summary>
	/// Raises the cap for good.
	/// </summary>
	public void AddEnergySize(int count)
	{
		bool wasFull = IsEnergySpaceFull();
		_energySize += count;
		if(wasFull && !IsEnergySpaceFull()){
			_timeToResume = RecoverSeconds;
		}
		Changed();
	}

	/// <summary>
	/// Runs the countdown by deltaTime seconds of game time; called each frame by GameManager.
	/// </summary>
	public void UpdateEnergy(float deltaTime)
	{
		if(_isNewEnergy || _energySize <= 0 || IsEnergySpaceFull()){
			return;
		}
		_timeToResume -= deltaTime;
		if(_timeToResume <= 0f){
			Recover(0);
			Changed();
		}
		int seconds = (int)System.Math.Ceiling(_timeToResume);
		if(seconds != _shownSeconds && !IsEnergySpaceFull()){
			_shownSeconds = seconds;
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateTimeToResumeLabel, string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60));
		}
	}

	/// <summary>
	/// Gives back one life for each whole interval that has run out, up to the cap.
	/// </summary>
	private void Recover(long secondsAway)
	{
		float left = _timeToResume - secondsAway;
		while(!IsEnergySpaceFull() && left <= 0f){
			_energyCount++;
			left += RecoverSeconds;
		}
		_timeToResume = IsEnergySpaceFull() ? RecoverSeconds : left;
	}

	private void Changed()
	{
		SerializeEnergy();
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateLivesLabel);
	}

	private void SerializeEnergy()
	{
		string account = ConnectionManager.Instance.Account;
		EasySaveManager.SaveInt(_energyCount, account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		EasySaveManager.SaveInt(_energySize, account, FileEnum.PlayerInfo.ToString(), "EnergySize");
		EasySaveManager.SaveInt((int)System.Math.Ceiling(_timeToResume), account, FileEnum.PlayerInfo.ToString(), "EnergyTimeToResume");
		EasySaveManager.SaveString(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(), account, FileEnum.PlayerInfo.ToString(), "EnergySavedAt");
	}
}
