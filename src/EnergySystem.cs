/// <summary>
/// The signed-in account's lives: how many it has and its cap, saved in its PlayerInfo file. A new
/// account starts with a full set of five.
/// </summary>
public class EnergySystem
{
	private const int DEFAULT_ENERGY_SIZE = 5;

	private int _energyCount;
	private int _energySize;
	private bool _isNewEnergy;

	public void DeserializeEnergy()
	{
		string account = ConnectionManager.Instance.Account;
		_isNewEnergy = !EasySaveManager.IsInfoExist(account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		if(_isNewEnergy){
			return;
		}
		_energyCount = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		_energySize = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "EnergySize");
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

	private void SerializeEnergy()
	{
		string account = ConnectionManager.Instance.Account;
		EasySaveManager.SaveInt(_energyCount, account, FileEnum.PlayerInfo.ToString(), "EnergyCount");
		EasySaveManager.SaveInt(_energySize, account, FileEnum.PlayerInfo.ToString(), "EnergySize");
	}
	public int GetCurrentEnergyCount()
	{
		return _energyCount;
	}

	public bool IsEnergySpaceFull()
	{
		return _energyCount >= _energySize;
	}

	public void AddEnergy(int count)
	{
		_energyCount += count;
		SerializeEnergy();
	}
}
