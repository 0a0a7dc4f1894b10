/*
 * Loads the game's JSON configs from Resources once, through a lazily created singleton, and keeps
 * level and player progress in EasySave as flat string dictionaries. The first access to Instance
 * or GetInstance runs the constructor, which fills configFiles from the Level, AreaStars, Score,
 * Time and Damage assets. It then either rebuilds the shared per-level info from saved common
 * dictionaries or writes a fresh set. Per-account progress is filled later by SetPlayerInfo or
 * CreateNewPlayerInfo and updated through SavePlayerInfo. Area open flags, star and score totals,
 * level-id navigation and a path-keyed texture cache are all answered from the same in-memory
 * gameLevelData and configFiles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player config context.
/// </summary>
public class ConfigContext{
	/// <summary>
	/// Holds the in-memory state that the query methods read: the shared level info list, the
	/// current account's per-level progress, the ids, and the five area flags, which hold 1 for
	/// open and 0 for closed.
	/// </summary>
	public LevelData gameLevelData;
	/// <summary>
	/// Parsed Resources configs; localLevelList here also includes the virtual levels appended by
	/// LoadLevelConfig.
	/// </summary>
	public ConfigProxy configFiles;

	/// <summary>
	/// All Resources and EasySave loading happens here, so the first Instance access pays for it
	/// and reads TileGameManager.Instance along the way.
	/// </summary>
	private ConfigContext(){
		CheckLocalFiles();
	}

	/// <summary>
	/// Shared by Instance and GetInstance, so both return the same object once either has been
	/// called.
	/// </summary>
	private static ConfigContext _instance = null;
	
	public static ConfigContext Instance{
		get{
			if(_instance == null){
				_instance = new ConfigContext();
			}
			return _instance;
		}
	}
	
	public static ConfigContext GetInstance(){
		if(_instance == null){
			_instance = new ConfigContext();
		}
		return _instance;
	}

	//analy each config file
	private void CheckLocalFiles(){
		// The loaders must run before CheckPlayerInfo, because CreateNewLevelInfo walks
		// configFiles.localLevelList, and that list is empty until LoadLevelConfig fills it.
		configFiles = new ConfigProxy();
		gameLevelData = new LevelData();
		textureDic = new Dictionary<string, Texture2D>();
		
		//load game_level_config in Resources dir
		LoadLevelConfig();
		//load area_level_config in Resources dir
		LoadAreaLevelsConfig();

		//load Score_Config
		LoadScoreConfig();
		
		//load Time_Config
		LoadTimeConfig();

		//load Damage_Config
		LoadDamageConfig();

		#region playerConfig
		//load player config...
		CheckPlayerInfo();
		#endregion
	}

	#region playerLevel config functions
	/// <summary>
	/// Decides whether the saved shared level info can be reused: it is reloaded only when
	/// LevelIDList and CurrentLevelCount both exist and the saved count equals
	/// TileGameManager.idCount. Otherwise the current idCount is written and CreateNewLevelInfo
	/// rebuilds everything. For example, a saved "30" against an idCount of 32 forces a rebuild.
	/// NotFirstInstall is written as 0 only when the key is absent.
	/// </summary>
	private void CheckPlayerInfo(){
		if (! PlayerPrefs.HasKey ("NotFirstInstall")) {
			PlayerPrefs.SetInt("NotFirstInstall" , 0);
		}

		if(EasySaveManager.IsCommonInfoExist(FileEnum.CommonInfo.ToString() , "LevelIDList")){
			//there is a LevelList in EasySave
			
			
			if(EasySaveManager.IsCommonInfoExist( FileEnum.CommonInfo.ToString() , "CurrentLevelCount"  )){
				string countLevel = EasySaveManager.LoadCommonString(FileEnum.CommonInfo.ToString() , "CurrentLevelCount");
				
				// int.Parse throws on a non-numeric saved value, which stops the constructor.
				int count = int.Parse(countLevel);
				
				if(TileGameManager.Instance.idCount != count ){
					//local level count is not match current game , create a new LevelData 
					EasySaveManager.SaveCommonString(TileGameManager.Instance.idCount.ToString() , FileEnum.CommonInfo.ToString() , "CurrentLevelCount");
					
					CreateNewLevelInfo();
				}else{
					// Each id in LevelIDList names a common dictionary saved by CreateNewLevelInfo
					// or SaveLevelInfo, so the reloaded list keeps the order of that saved list.
					List<string> levelIdList = EasySaveManager.LoadCommonStringList(FileEnum.CommonInfo.ToString() , "LevelIDList");
					List< Dictionary<string , string> > levelDicList = new List< Dictionary<string,string> >();
					for(int i = 0 ; i < levelIdList.Count ; i++){
						Dictionary<string , string> localDic = EasySaveManager.LoadCommonDic( FileEnum.CommonInfo.ToString() , levelIdList[i] );
						levelDicList.Add(localDic);
					}
					
					AnalyzeLevelDicList(levelDicList);
				}
			}else{
				EasySaveManager.SaveCommonString(TileGameManager.Instance.idCount.ToString() , FileEnum.CommonInfo.ToString() , "CurrentLevelCount");
				CreateNewLevelInfo();
			}
			
		}else{
			//there is not a LevelList in EasySave
			CreateNewLevelInfo();
		}
	}



	/// <summary>
	/// Replaces the in-memory progress with what is stored under _Account: first the three ids and
	/// five area flags, then one dictionary per level. The level ids come from the common
	/// LevelIDList, so that list must already exist, which the constructor sees to.
	/// </summary>
	public void SetPlayerInfo(string _Account){
		gameLevelData.curPlayID = EasySaveManager.LoadString(_Account , FileEnum.PlayerInfo.ToString() , "CurPlayID");
		gameLevelData.oldPassedID = EasySaveManager.LoadString(_Account ,  FileEnum.PlayerInfo.ToString() , "OldPassedID");
		gameLevelData.newID = EasySaveManager.LoadString(_Account ,  FileEnum.PlayerInfo.ToString() , "NewID");

		gameLevelData.areaOne = EasySaveManager.LoadInt(_Account ,  FileEnum.PlayerInfo.ToString() , "AreaOne");
		gameLevelData.areaTwo = EasySaveManager.LoadInt(_Account ,  FileEnum.PlayerInfo.ToString() , "AreaTwo");
		gameLevelData.areaThree = EasySaveManager.LoadInt(_Account ,  FileEnum.PlayerInfo.ToString() , "AreaThree");
		gameLevelData.areaFour = EasySaveManager.LoadInt(_Account ,  FileEnum.PlayerInfo.ToString() , "AreaFour");
		gameLevelData.areaFive = EasySaveManager.LoadInt(_Account ,  FileEnum.PlayerInfo.ToString() , "AreaFive");

		List<string> levelIdList = EasySaveManager.LoadCommonStringList(FileEnum.CommonInfo.ToString() , "LevelIDList");
		List< Dictionary<string , string> > levelDicList = new List< Dictionary<string,string> >();
		for(int i = 0 ; i < levelIdList.Count ; i++){
			// Each level's progress lives in a file and key both named by the level id, matching
			// how CreateNewPlayerInfo and SavePlayerInfo write it.
			Dictionary<string , string> localDic = EasySaveManager.LoadDic(_Account ,  levelIdList[i] ,  levelIdList[i] );
			levelDicList.Add(localDic);
		}
		
		AnalyzePlayerLevelDicList(levelDicList);
	}

	/// <summary>
	/// Writes default progress for _acc: all three ids are "001", only area one is open, and each
	/// configured level, virtual ones included, gets one entry whose lock comes from
	/// LocalToPlayerLevelData. Memory is overwritten only when _acc is the connected account, so
	/// creating data for another account leaves the current state alone.
	/// </summary>
	public void CreateNewPlayerInfo(string _acc){
		//set player info
		EasySaveManager.SaveString("001" , _acc, FileEnum.PlayerInfo.ToString() , "CurPlayID");
		EasySaveManager.SaveString("001" , _acc , FileEnum.PlayerInfo.ToString() , "OldPassedID");
		EasySaveManager.SaveString("001" , _acc , FileEnum.PlayerInfo.ToString() , "NewID");
		
		EasySaveManager.SaveInt(1 , _acc, FileEnum.PlayerInfo.ToString() , "AreaOne");
		EasySaveManager.SaveInt(0 , _acc, FileEnum.PlayerInfo.ToString() , "AreaTwo");
		EasySaveManager.SaveInt(0 , _acc, FileEnum.PlayerInfo.ToString() , "AreaThree");
		EasySaveManager.SaveInt(0 , _acc, FileEnum.PlayerInfo.ToString() , "AreaFour");
		EasySaveManager.SaveInt(0 , _acc, FileEnum.PlayerInfo.ToString() , "AreaFive");

		//set players level info
		for(int i = 0 ; i < configFiles.localLevelList.Count ; i++){
			PlayerLevelData saveData = new PlayerLevelData();
			saveData = LocalToPlayerLevelData(configFiles.localLevelList[i].id);
			
			Dictionary<string , string>  saveDic = PlayerLevelDataToDictionary(saveData);
			
			// File name and key are both the level id, the pair that SetPlayerInfo reads back.
			EasySaveManager.SaveDic(saveDic , _acc, saveData.id , saveData.id);
		}

		//keep the data in memory only for the current player
		if(_acc == ConnectionManager.Instance.Account){
			gameLevelData.curPlayID = "001";
			gameLevelData.oldPassedID = "001";
			gameLevelData.newID = "001";

			gameLevelData.areaOne = 1;
			gameLevelData.areaTwo = 0;
			gameLevelData.areaThree = 0;
			gameLevelData.areaFour = 0;
			gameLevelData.areaFive = 0;

			// Cleared first so that a repeat call replaces the entries instead of appending a
			// second copy.
			gameLevelData.playerLevelDataList.Clear();
			for(int i = 0 ; i < configFiles.localLevelList.Count ; i++){

				PlayerLevelData saveData = new PlayerLevelData();
				saveData = LocalToPlayerLevelData(configFiles.localLevelList[i].id);
				
				gameLevelData.playerLevelDataList.Add( saveData );
			}
		}
	}
	#endregion

	#region levelConfig functions
	//create level info files in EasySave
	private void CreateNewLevelInfo(){
		// Builds and saves the shared info for every configured level. It appends to
		// gameLevelData.levelInfoDataList without clearing it, and then records the ids in order
		// as LevelIDList.
		List<string>  keyList = new List<string>();
		int turn = 0;
		for(int i = 0 ; i < configFiles.localLevelList.Count ; i ++){
			LevelInfoData saveData = new LevelInfoData();
			// Each level gets the turn value from before its own IsNewTurn check. For example, if
			// only level 2 starts a new turn, levels 1 and 2 get turn 0 and level 3 gets turn 1.
			saveData = LocalToLevelData(configFiles.localLevelList[i] , turn);
			if(IsNewTurn(configFiles.localLevelList[i])){
				turn ++;
			}
			
			//save levelInfoDataList in memory
			gameLevelData.levelInfoDataList.Add( saveData ); 
			
			Dictionary<string , string>  saveDic = LevelDataToDictionary(saveData);
			
			//save in EasySave
			EasySaveManager.SaveCommomDic(saveDic , FileEnum.CommonInfo.ToString() , saveData.id);
			// The order of keyList is the config order, and CheckPlayerInfo and SetPlayerInfo
			// later rely on it to rebuild lists in the same order.
			keyList.Add( configFiles.localLevelList[i].id );
		}
		//save levelIDList in commonInfo , get a List when load the game again...
		EasySaveManager.SaveCommonStringList(keyList , FileEnum.CommonInfo.ToString() , "LevelIDList");
	}
	#endregion
	
	#region config Get functions
	/// <summary>
	/// Replaces localLevelList with the JSON array, then appends TileGameManager.addVirtualLevel
	/// blank entries that carry only an id. If the asset is missing, the list and levelCount stay
	/// as they were.
	/// </summary>
	private void LoadLevelConfig(){
		TextAsset ta = Resources.Load("Config/Level_Config") as TextAsset;

		if(ta != null){
			LocalLevelData[] dataArr = UniShare.Json.JsonReader.Deserialize<LocalLevelData[]>(ta.text);
			configFiles.localLevelList.Clear();
			configFiles.localLevelList.AddRange(dataArr);

			int count = configFiles.localLevelList.Count;
			for(int i = 0 ; i < TileGameManager.Instance.addVirtualLevel ; i ++){
				LocalLevelData vLevelData = new LocalLevelData();
				// Ids continue from the list length. For example, 20 configured levels and 3
				// virtual ones give the ids "21", "22" and "23".
				vLevelData.id = (count + i + 1).ToString();
				configFiles.localLevelList.Add(vLevelData);
			}

			// levelCount is overwritten only when the loaded scene name lacks "Lv_" or contains
			// "Template".
			if(!Application.loadedLevelName.Contains("Lv_") || Application.loadedLevelName.Contains("Template")){
				TileGameManager.Instance.levelCount = configFiles.localLevelList.Count;
			}
		}
	}

	/// <summary>
	/// Replaces areaData wholesale. Its entries supply the area code ("01" to "05"), the startLevel
	/// to endLevel range, needStars and needKey that the area methods below read.
	/// </summary>
	private void LoadAreaLevelsConfig(){
		TextAsset ta = Resources.Load("Config/AreaStars_Config") as TextAsset;
		
		if(ta != null){
			AreaData[] dataArr = UniShare.Json.JsonReader.Deserialize<AreaData[]>(ta.text);
			
			configFiles.areaData.Clear();
			configFiles.areaData.AddRange(dataArr);
		}

	}

	/// <summary>
	/// This and the two loaders below leave their ConfigProxy field unchanged when the asset is
	/// absent.
	/// </summary>
	private void LoadTimeConfig(){
		TextAsset ta = Resources.Load("Config/Time_Config") as TextAsset;
		if(ta != null){
			TimeData timeData = UniShare.Json.JsonReader.Deserialize<TimeData>(ta.text);
			configFiles.WaitTime = timeData;
		}
	}

	private void LoadDamageConfig(){
		TextAsset ta = Resources.Load("Config/Damage_Config") as TextAsset;
		if(ta != null){
			DamageData damageData = UniShare.Json.JsonReader.Deserialize<DamageData>(ta.text);
			configFiles.Damage = damageData;
		}
	}

	private void LoadScoreConfig(){
		TextAsset ta = Resources.Load("Config/Score_Config") as TextAsset;
		
		if(ta != null){
			ScoreData scoreData = UniShare.Json.JsonReader.Deserialize<ScoreData>(ta.text);
			configFiles.scorePoint = scoreData;
		}
	}

	//convert LocalLevelData to PlayerLevelData
	private PlayerLevelData LocalToPlayerLevelData(string _id){
		// Sets the starting lock state: an id of 1 or less is always open, and with openAllLevels
		// every id up to idCount is open. For example, with idCount 30, "25" is unlocked and "31"
		// is locked; without openAllLevels only id 1 (including "001") opens. Stars, score,
		// visiable and passed all start at zero or false.
		PlayerLevelData tempData = new PlayerLevelData();
		tempData.id = _id;
		if(int.Parse(_id) <= 1 ){
			tempData.locked = false;
		}else if(TileGameManager.Instance.openAllLevels){
			if(int.Parse(_id) <= TileGameManager.Instance.idCount){
				tempData.locked = false;
			}else{
				tempData.locked = true;
			}
		}else{
			tempData.locked = true;
		}
		tempData.star = 0;
		tempData.highScore = 0;
		tempData.visiable = false;
		tempData.passed = false;
		
		return tempData;
	}

	//convert LocalLevelData to LevelData
	//will save in EasySave
	private LevelInfoData LocalToLevelData(LocalLevelData _data , int _index){
		LevelInfoData tempData = new LevelInfoData();
		tempData.id = _data.id;
		
		// id is set before Copy, and Copy receives the turn index computed in CreateNewLevelInfo.
		tempData.Copy( _data , _index);
		
		return tempData;
	}

	private bool IsNewTurn(LocalLevelData _data){
		// A throwaway instance exists only so the instance method IsNewTurn can be called.
		LevelInfoData tempData = new LevelInfoData();
		
		return tempData.IsNewTurn(_data);
	}
	
	//convert PlayerLevelData to Dictionary
	//save in EasySave
	private Dictionary<string , string> PlayerLevelDataToDictionary(PlayerLevelData _data){
		// Booleans are stored as "1" or "0". These keys must match the reads in
		// AnalyzePlayerLevelDicList, or reloading throws KeyNotFoundException.
		Dictionary<string , string> tempDic = new Dictionary<string, string>();
		tempDic["id"] = _data.id;
		tempDic["locked"] = SwitchBoolToString(_data.locked);
		tempDic["star"] = _data.star.ToString();
		tempDic["highScore"] =  _data.highScore.ToString();
		tempDic["visiable"] = SwitchBoolToString(_data.visiable);
		tempDic["passed"] = SwitchBoolToString(_data.passed);
		
		return tempDic;
	}
	
	//convert LevelData to Dictionary
	//save in EasySave
	private Dictionary<string , string> LevelDataToDictionary(LevelInfoData _data){
		// Enums are stored as their int values and lists through the Switch helpers. Every key
		// written here is read back by AnalyzeLevelDicList, so a field added to one method must be
		// added to the other.
		Dictionary<string , string> tempDic = new Dictionary<string, string>();
		
		tempDic["id"] = _data.id;
		tempDic["levelType"] = ((int)_data.levelType).ToString();
		tempDic["countType"] = ((int)_data.countType).ToString();
		tempDic["enemyType"] = ((int)_data.enemyType).ToString();
		tempDic["enemyBlood"] =  _data.enemyBlood.ToString();
		tempDic["hamsterBlood"] =  _data.hamsterBlood.ToString();
		tempDic["tileElementCount"] = _data.tileElementCount.ToString();
		tempDic["refreshTiles"] = _data.refreshTiles == true? "1":"0";
		
		tempDic["dropItemList"] =  SwitchItemModelToString( _data.dropItemList );
		tempDic["nextId"] = _data.nextId;
		tempDic["preId"] = _data.preId;
		tempDic["levelName"] = _data.levelName;
		tempDic["pathPercent"] = _data.pathPercent.ToString();
		tempDic["pushItems"] =  SwitchListToString( _data.pushItems );
		tempDic["levelTarget"] = SwitchDicToString(_data.levelTarget); 
		tempDic["starStage"] = SwitchStageModelToString(_data.starStage);
		
		return tempDic;
	}
	
	private void AnalyzePlayerLevelDicList(List< Dictionary<string , string> > _DicList){
		// Clearing first makes this a full replacement of the current account's progress.
		gameLevelData.playerLevelDataList.Clear ();
		
		for(int i = 0 ; i < _DicList.Count ; i ++){
			PlayerLevelData tempData = new PlayerLevelData();
			tempData.id = _DicList[i]["id"];
			
			// With openAllLevels the lock is recomputed from idCount and the saved flag is
			// ignored; otherwise the saved flag is used.
			if(TileGameManager.Instance.openAllLevels){
				if(int.Parse(tempData.id) <= TileGameManager.Instance.idCount){
					tempData.locked = false;//show correct value in Test
				}else{
					tempData.locked = true;
				}
			}else{
				tempData.locked = SwitchStringToBool(_DicList[i]["locked"]);//show correct value in normal
			}
						
			tempData.star = int.Parse( _DicList[i]["star"] );
			tempData.highScore = int.Parse( _DicList[i]["highScore"] );
			tempData.visiable = SwitchStringToBool(_DicList[i]["visiable"]);
			tempData.passed = SwitchStringToBool(_DicList[i]["passed"]);
			gameLevelData.playerLevelDataList.Add(tempData);
		}
	}
	
	/// <summary>
	/// Appends to levelInfoDataList without clearing it. Every dictionary must hold every key
	/// written by LevelDataToDictionary, and a missing key throws.
	/// </summary>
	private void AnalyzeLevelDicList(List< Dictionary<string , string> > _DicList){				
		for(int i = 0 ; i < _DicList.Count ; i ++){
			LevelInfoData tempData = new LevelInfoData();
			tempData.id = _DicList[i]["id"];
			tempData.levelType = (LevelEnum)int.Parse(_DicList[i]["levelType"]);
			tempData.countType = (CountEnum)int.Parse(_DicList[i]["countType"]);
			tempData.enemyType = (EnemyEnum)int.Parse(_DicList[i]["enemyType"]);
			tempData.enemyBlood = float.Parse(_DicList[i]["enemyBlood"]);
			tempData.hamsterBlood = float.Parse(_DicList[i]["hamsterBlood"]);
			tempData.tileElementCount = int.Parse (_DicList[i]["tileElementCount"]);
			// Here only "1" means true, whereas SwitchStringToBool treats anything but "0" as
			// true.
			tempData.refreshTiles = _DicList[i]["refreshTiles"]=="1"?true:false;
			tempData.dropItemList = SwitchStringToItemModel(_DicList[i]["dropItemList"]);
			tempData.nextId = _DicList[i]["nextId"];
			tempData.preId = _DicList[i]["preId"];
			tempData.levelName = _DicList[i]["levelName"];
			tempData.pathPercent = float.Parse(_DicList[i]["pathPercent"]);
			tempData.pushItems = SwitchStringToList( _DicList[i]["pushItems"] );
			tempData.levelTarget = SwitchStringToDic(_DicList[i]["levelTarget"]);
			tempData.starStage = SwitchStringToStageModel( _DicList[i]["starStage"] );
			gameLevelData.levelInfoDataList.Add(tempData);
		}
	}

	/// <summary>
	/// Writes "key:value" pairs joined by commas, with keys as enum ints; for example {2:"10",
	/// 5:"3"} gives "2:10,5:3", and an empty dictionary gives "". Values are written as-is, so
	/// SwitchStringToDic recovers them only if they hold no comma or colon.
	/// </summary>
	private string SwitchDicToString(Dictionary<ConditionEnum, string> _dic){
		string retStr = string.Empty;
		
		foreach (KeyValuePair<ConditionEnum,string> kv  in _dic){
			retStr +=((int)kv.Key).ToString() + ":" ;
			retStr += kv.Value + ",";
		}

		if(retStr.Length >0){
			retStr = retStr.Substring(0 , retStr.Length -1);
		}
		
		return retStr;
	}

	/// <summary>
	/// Reverses SwitchDicToString: "2:10,5:3" becomes {2:"10", 5:"3"}. An empty string gives an
	/// empty dictionary, and a repeated key makes Add throw.
	/// </summary>
	private Dictionary<ConditionEnum, string> SwitchStringToDic(string _str){
		Dictionary<ConditionEnum, string> dic = new Dictionary<ConditionEnum, string>();
		if(_str == string.Empty){
			return dic;
		}

		string[] strArr = _str.Split(',');
		for (int i = 0 ; i < strArr.Length ; i ++){
			string[] kv = strArr[i].Split(':');
			ConditionEnum key = (ConditionEnum)int.Parse(kv[0]);
			dic.Add(key , kv[1]);
		}

		return dic;
	}


	//item:count;item:count
	private string SwitchItemModelToString(List<ItemCollectModel> _modelList){
		// Writes "type:count" pairs joined by semicolons; for example type 1 ×3 and type 4 ×2 give
		// "1:3;4:2". A null or empty list gives "".
		string retStr = string.Empty;
		if(_modelList == null || _modelList.Count <= 0){
			return retStr;
		}

		for(int i = 0 ; i < _modelList.Count ; i ++){
			retStr += ((int)_modelList[i].itemType).ToString() + ":" ;
			retStr += _modelList[i].itemCount.ToString() + ";";
		}
		
		if(retStr.Length >0){
			retStr = retStr.Substring(0 , retStr.Length -1);
		}
		
		return retStr;
	}

	// split with ; and : in the string
	private List<ItemCollectModel> SwitchStringToItemModel(string _str){
		// Reverses SwitchItemModelToString; an empty string gives an empty list, and a malformed
		// pair makes int.Parse or the index throw.
		List<ItemCollectModel> modelList = new List<ItemCollectModel>();
		if(_str == string.Empty){
			return modelList;
		}

		string[] strArr = _str.Split(';');
		for (int i = 0 ; i < strArr.Length ; i ++){
			ItemCollectModel m = new ItemCollectModel();
			string[] aa = strArr[i].Split(':');
			m.itemType = (ItemTypeEnum)int.Parse(aa[0]);
			m.itemCount = int.Parse(aa[1]);
			modelList.Add(m);
		}
		
		return modelList;
	}

	private string SwitchStageModelToString(List<StarStageModel> _modelList){
		// Same format as the item list, using starType and starScore, so "1:500;2:900" means two
		// stages.
		string retStr = string.Empty;
		if(_modelList == null || _modelList.Count <= 0){
			return retStr;
		}
		
		for(int i = 0 ; i < _modelList.Count ; i ++){
			retStr += ((int)_modelList[i].starType).ToString() + ":" ;
			retStr += _modelList[i].starScore.ToString() + ";";
		}
		
		if(retStr.Length >0){
			retStr = retStr.Substring(0 , retStr.Length -1);
		}
		
		return retStr;
	}
	
	// split with ; and : in the string
	private List<StarStageModel> SwitchStringToStageModel(string _str){
		// Reverses SwitchStageModelToString with the same semicolon and colon split.
		List<StarStageModel> modelList = new List<StarStageModel>();
		if(_str == string.Empty){
			return modelList;
		}
		
		string[] strArr = _str.Split(';');
		for (int i = 0 ; i < strArr.Length ; i ++){
			StarStageModel m = new StarStageModel();
			string[] aa = strArr[i].Split(':');
			m.starType = (StarStageEnum)int.Parse(aa[0]);
			m.starScore = int.Parse(aa[1]);
			modelList.Add(m);
		}
		
		return modelList;
	}

	// split with , in the string
	private string SwitchListToString(List<int> _list){
		// Joins the ints with commas, so [3, 7] gives "3,7"; null or empty gives "".
		string retStr = string.Empty;
		if(_list == null || _list.Count <= 0){
			return retStr;
		}
		
		for(int i = 0 ; i < _list.Count ; i ++){
			retStr += _list[i] + ",";
		}
		
		if(retStr.Length >0){
			retStr = retStr.Substring(0 , retStr.Length -1);
		}
		
		return retStr;
	}

	// split with , in the string
	private List<int> SwitchStringToList(string _str){
		// Reverses SwitchListToString; an empty string gives an empty list, and a non-numeric
		// piece throws FormatException.
		List<int> retList = new List<int>();

		if(_str == string.Empty){
			return retList;
		}

		string[] strArr = _str.Split(',');
		for (int i = 0 ; i < strArr.Length ; i ++){
			retList.Add( int.Parse(strArr[i])  );
		}

		return retList;
	}
	
	//interchange exchange string and bool
	private bool SwitchStringToBool(string _str){
		// Any value other than "0", including an empty string, reads as true.
		if(_str == "0"){
			return false;
		}
		return true;
	}
	/// <summary>
	/// The inverse mapping, used by PlayerLevelDataToDictionary.
	/// </summary>
	private string SwitchBoolToString(bool _bool){
		if(_bool){
			return "1";
		}
		return "0";
	}
	#endregion

	#region save levelData function
	//save player's level data
	public void SavePlayerInfo(PlayerLevelData _playerLevelData){
		// Looks up the entry by id, replaces it in memory and writes it to the connected account's
		// file. If no entry has that id, nothing is changed or saved.
		if(_playerLevelData.id == string.Empty){
			return ;
		}
		
		for(int i = 0 ; i< gameLevelData.playerLevelDataList.Count ;i ++){
			if(gameLevelData.playerLevelDataList[i].id == _playerLevelData.id){
				//update save data
				gameLevelData.playerLevelDataList[i] = _playerLevelData;
				
				//save data to local file
				Dictionary<string , string> saveDic = PlayerLevelDataToDictionary(_playerLevelData);
				EasySaveManager.SaveDic(saveDic ,  ConnectionManager.Instance.Account, _playerLevelData.id, _playerLevelData.id);
				return ;
			}
		}
	}
	/// <summary>
	/// Despite the name, this collects the ids of unlocked levels in list order and then appends
	/// the nextId of the last one. For example, with 1, 2 and 3 unlocked and level 3's nextId "4",
	/// the result is [1, 2, 3, 4].
	/// </summary>
	public List<string> GetPassedLevelIds(){
		List<string> idList = new List<string>();
		
		if(gameLevelData.playerLevelDataList == null || gameLevelData.playerLevelDataList.Count <= 0){
			return idList;
		}
		
		for(int i = 0 ; i < gameLevelData.playerLevelDataList.Count ; i ++){
			if(!gameLevelData.playerLevelDataList[i].locked){
				idList.Add( gameLevelData.playerLevelDataList[i].id );
			}
		}

		if(idList != null && idList.Count > 0 ){
			string next = GetNextIDByID(idList[idList.Count - 1]);
			if(next != string.Empty){
				idList.Add(next);
			}
		}
		
		return idList;
	}
	
	//save level data
	public void SaveLevelInfo(LevelInfoData _levelData){
		// Same lookup-then-write pattern as SavePlayerInfo, but it writes into the shared common
		// storage rather than per-account files.
		if(_levelData.id == string.Empty){
			return ;
		}
		
		for(int i = 0 ; i< gameLevelData.levelInfoDataList.Count ;i ++){
			if(gameLevelData.levelInfoDataList[i].id == _levelData.id){
				//update save data
				gameLevelData.levelInfoDataList[i] = _levelData;
				
				//save data to local file
				Dictionary<string , string> saveDic = LevelDataToDictionary(_levelData);
				EasySaveManager.SaveCommomDic(saveDic , FileEnum.CommonInfo.ToString() , _levelData.id);
				return ;
			}
		}
	}
	
	//get total scores
	public int GetScoreSum(){
		// Adds up highScore over every progress entry, locked levels included.
		int score = 0;
		
		for(int i = 0 ; i < gameLevelData.playerLevelDataList.Count ; i ++){
			score += gameLevelData.playerLevelDataList[i].highScore;
		}
		
		return score;
	}
	
	//get opened total stars
	public int GetOpenedAreaStars(){
		// Starts from area 01 and lets each later open flag override it, so the highest-numbered
		// open area decides the result at three stars per level up to its endLevel. For example,
		// with area 03 open and its endLevel at 45, the result is 135.
		int stars = 0;
		

		stars = GetAreaStarsDataByArea("01").endLevel * 3 ;
		if(gameLevelData.areaTwo == 1){
			stars = GetAreaStarsDataByArea("02").endLevel * 3 ;
		}
		if(gameLevelData.areaThree == 1){
			stars = GetAreaStarsDataByArea("03").endLevel * 3 ;
		}
		if(gameLevelData.areaFour == 1){
			stars = GetAreaStarsDataByArea("04").endLevel * 3 ;
		}
		if(gameLevelData.areaFive == 1){
			stars = GetAreaStarsDataByArea("05").endLevel * 3 ;
		}
		
		return stars;
	}
	
	//get target star to open next area
	public int GetTargetStars(){
		// Uses the same override order as GetOpenedAreaStars, returning needStars of the
		// highest-numbered open area.
		int stars = 0;


		stars = GetAreaStarsDataByArea("01").needStars;
		if(gameLevelData.areaTwo == 1){
			stars = GetAreaStarsDataByArea("02").needStars;
		}
		if(gameLevelData.areaThree == 1){
			stars = GetAreaStarsDataByArea("03").needStars;
		}
		if(gameLevelData.areaFour == 1){
			stars = GetAreaStarsDataByArea("04").needStars;
		}
		if(gameLevelData.areaFive == 1){
			stars = GetAreaStarsDataByArea("05").needStars;
		}
		
		return stars;
	}
	
	//get current your stars
	public int GetCurrentStarsSum(){
		// Adds up star across all progress entries; it returns 0 when the list is null or empty.
		int stars = 0;
		
		if(gameLevelData.playerLevelDataList == null || gameLevelData.playerLevelDataList.Count <= 0){
			return stars;
		}
		
		for(int i = 0 ; i < gameLevelData.playerLevelDataList.Count ; i ++){
			stars += gameLevelData.playerLevelDataList[i].star;
		}
		
		return stars;
	}
	
	
	/// <summary>
	/// Returns the live list rather than a copy, or null when no area config was loaded.
	/// </summary>
	public List<AreaData> GetAreaDataList(){
		if(configFiles.areaData != null && configFiles.areaData.Count > 0){
			return configFiles.areaData;
		}
		
		return null;
	}
	
	//get star data by area
	private AreaData GetAreaStarsDataByArea(string area){
		// No break is used, so the last entry with a matching code wins. An unmatched or empty
		// code yields a new AreaData.
		AreaData tempData = new AreaData();
		
		if(area ==string.Empty){
			return tempData;
		}

		for(int i = 0 ; i < configFiles.areaData.Count ; i ++){
			if(configFiles.areaData[i].area == area){
				tempData = configFiles.areaData[i];
			}
		}

		return tempData;
		

	}
	#endregion


	#region area operation
	/// <summary>
	/// Sets the open flag in memory only for the area whose level range holds _id; the saved
	/// AreaOne to AreaFive values are not written here. The lock reset, the AreaKeyCount save of 0
	/// and the key request all run even when the id matches no area.
	/// </summary>
	public void OpenAreaByID(string _id){
		if(_id == string.Empty){
			return ;
		}
		
		AreaEnum area = GetAreaEnumByID(_id);
		
		if(area == AreaEnum.VillageArea){
			gameLevelData.areaOne = 1;
		}else if(area == AreaEnum.OceanArea){
			gameLevelData.areaTwo = 1;
		}else if(area == AreaEnum.SwampArea){
			gameLevelData.areaThree = 1;
		}else if(area == AreaEnum.VolcanoArea){
			gameLevelData.areaFour = 1;
		}else if(area == AreaEnum.MountainArea){
			gameLevelData.areaFive = 1;
		}

		//unlock the area lock...
		TileGameManager.Instance.lockingArea = false;
		
		EasySaveManager.SaveInt(0, ConnectionManager.Instance.Account , FileEnum.PlayerInfo.ToString() ,"AreaKeyCount");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("areakey" , "0");
		ConnectionManager.Instance.SentAreaKeyRequest(dic);
	}

	/// <summary>
	/// Sets the flag for the code to 1 or 0; a code outside "01" to "05" is ignored.
	/// </summary>
	public void OpenAreaByArea(string _area , bool _enable){
		if(_enable){
			if(_area == "01"){
				gameLevelData.areaOne = 1;
			}else if(_area == "02"){
				gameLevelData.areaTwo = 1;
			} else if(_area == "03"){
				gameLevelData.areaThree = 1;
			}else if(_area == "04"){
				gameLevelData.areaFour = 1;
			}else if(_area == "05"){
				gameLevelData.areaFive = 1;
			}
		}else{
			if(_area == "01"){
				gameLevelData.areaOne = 0;
			}else if(_area == "02"){
				gameLevelData.areaTwo = 0;
			} else if(_area == "03"){
				gameLevelData.areaThree = 0;
			}else if(_area == "04"){
				gameLevelData.areaFour = 0;
			}else if(_area == "05"){
				gameLevelData.areaFive = 0;
			}
		}
	}
	
	//get the area enum of the level
	public AreaEnum GetAreaEnumByID(string _id){
		// Maps a numeric level id to its area by range. For example, with 01 covering 1 to 20 and
		// 02 covering 21 to 40, "25" gives OceanArea. The first recognised match breaks the loop;
		// an unknown code logs an error and the search continues. Returns None for an empty or
		// unmatched id.
		AreaEnum area = AreaEnum.None;
		
		if(_id == string.Empty){
			return area;
		}
		
		int id = int.Parse(_id);

		for(int i = 0 ; i < configFiles.areaData.Count ; i ++){
			if(id >= configFiles.areaData[i].startLevel && id <= configFiles.areaData[i].endLevel){
				if(configFiles.areaData[i].area == "01"){
					area = AreaEnum.VillageArea;
					break;
				}else if(configFiles.areaData[i].area == "02"){
					area = AreaEnum.OceanArea;
					break;
				}else if(configFiles.areaData[i].area == "03"){
					area = AreaEnum.SwampArea;
					break;
				} else if(configFiles.areaData[i].area == "04"){
					area = AreaEnum.VolcanoArea;
					break;
				}else if(configFiles.areaData[i].area == "05"){
					area = AreaEnum.MountainArea;
					break;
				}else{
					Debug.LogError("does not have that area");
				}
			}
		}

		
		return area;
	}

	public int GetFirstIDByArea(string area){
		
		// Falls back to the startLevel of a new AreaData when the code is not configured.
		AreaData areaData = GetAreaStarsDataByArea(area);
		
		return areaData.startLevel;
		
	}

	public int GetNeedKeyByArea(){
		// As in GetTargetStars, the highest-numbered open area decides which needKey is returned.
		string area = "01";
		if(gameLevelData.areaTwo == 1){
			area = "02";
		}
		if(gameLevelData.areaThree == 1){
			area = "03";
		}
		if(gameLevelData.areaFour == 1){
			area = "04";
		}
		if(gameLevelData.areaFive == 1){
			area = "05";
		}
		
		AreaData areaData = GetAreaStarsDataByArea(area);
		
		return areaData.needKey;
	}

	//return does this level is open
	public int GetOpenValueByID(string id){
		// openAllLevels opens every id. Otherwise the result is the flag of the area whose range
		// holds id, and the last matching range wins because the loop does not break. An id
		// outside every range gives 0.
		if(TileGameManager.Instance.openAllLevels){
			return 1;
		}
		int isOpen = 0;
		if(id == string.Empty){
			return isOpen;
		}
		int idNum = int.Parse(id);

		for(int i = 0 ; i < configFiles.areaData.Count ; i ++){
			if(idNum >= configFiles.areaData[i].startLevel && idNum <= configFiles.areaData[i].endLevel){
				if(configFiles.areaData[i].area == "01"){
					isOpen = gameLevelData.areaOne;
				}else if(configFiles.areaData[i].area == "02"){
					isOpen = gameLevelData.areaTwo;
				}else if(configFiles.areaData[i].area == "03"){
					isOpen = gameLevelData.areaThree;
				} else if(configFiles.areaData[i].area == "04"){
					isOpen = gameLevelData.areaFour;
				}else if(configFiles.areaData[i].area == "05"){
					isOpen = gameLevelData.areaFive;
				}else{
					Debug.LogError("does not have that area");
				}
			}
		}

		return isOpen;
	}
	//return does this area is open
	public int GetOpenValueByArea(string area){

		// Any code other than "01" to "05" logs an error and returns 0 unless openAllLevels is
		// set.
		if(TileGameManager.Instance.openAllLevels){
			return 1;
		}
		
		int isOpen = 0;
		
		if(area == "01"){
			isOpen = gameLevelData.areaOne;
		}else if(area == "02"){
			isOpen = gameLevelData.areaTwo;
		}else if(area == "03"){
			isOpen = gameLevelData.areaThree;
		} else if(area == "04"){
			isOpen = gameLevelData.areaFour;
		}else if(area == "05"){
			isOpen = gameLevelData.areaFive;
		}else{
			Debug.LogError("does not have that area");
		}

		
		return isOpen;
	}
	
	/// <summary>
	/// Builds "position_flag" pairs joined by commas, where position is the 1-based index in
	/// areaData, not the area code. For example, three areas with the first two open give
	/// "1_1,2_1,3_0".
	/// </summary>
	public string GetAreaLockData(){
		string data = string.Empty;
		
		for(int i = 0 ; i < configFiles.areaData.Count ; i ++){
			data += (i+1).ToString() + "_";
			data += GetOpenValueByArea(configFiles.areaData[i].area).ToString() + ",";
		}
		
		if(data.Length > 0){
			data = data.Substring(0 , data.Length - 1);
		}
		
		return data;
	}

	#endregion
	
	#region LevelData functions
	/// <summary>
	/// Returns the stored object itself, so edits to it change the in-memory list even without
	/// SavePlayerInfo; returns null when the id is absent.
	/// </summary>
	public PlayerLevelData GetPlayerInfoByID(string _id){
		for(int i = 0 ; i < gameLevelData.playerLevelDataList.Count ; i ++){
			if(gameLevelData.playerLevelDataList[i].id == _id){
				return gameLevelData.playerLevelDataList[i];
			}
		}

		return null;
	}
	//get player's infomation
	private List< PlayerLevelData > GetPlayerLevelDatasByIDs(List<string> _ids){
		// Results follow the order of playerLevelDataList, not of _ids, and a duplicate id in _ids
		// adds the entry twice.
		List<PlayerLevelData> data = new List<PlayerLevelData>();
		
		if(_ids == null || _ids.Count <= 0){
			return data;
		}
		
		for(int i = 0 ; i < gameLevelData.playerLevelDataList.Count ; i ++){
			for(int j = 0 ; j < _ids.Count ; j ++){
				if(gameLevelData.playerLevelDataList[i].id == _ids[j]){
					data.Add( gameLevelData.playerLevelDataList[i] );
				}
			}
		}
		
		return data;
	}
	//get config files by id
	public LevelInfoData GetLevelInfoByID(string _id){
		for(int i = 0 ; i < gameLevelData.levelInfoDataList.Count ; i ++){
			if(gameLevelData.levelInfoDataList[i].id == _id){
				return gameLevelData.levelInfoDataList[i];
			}
		}

		return null;
	}
	
	//get level id by Level name
	public string GetIDByLevelName(string _levelName){
		// Drops the first three characters, so "Lv_12" gives "12". A name shorter than three
		// characters makes Substring throw.
		return _levelName.Substring(3);
	}
	
	//get next level's id by current ID
	public string GetNextIDByID(string _id){
		// Returns "" both when the list is empty and when no level has the id, so callers cannot
		// tell the two apart.
		if(gameLevelData.levelInfoDataList == null || gameLevelData.levelInfoDataList.Count <= 0){
			return string.Empty;
		}
		
		for(int i = 0 ; i < gameLevelData.levelInfoDataList.Count ; i ++){
			if(gameLevelData.levelInfoDataList[i].id == _id){
				return gameLevelData.levelInfoDataList[i].nextId;
			}
		}
		
		return string.Empty;
	}
	
	//get previous level's id by current ID
	public string GetPreIDByID(string _id){
		// Mirrors GetNextIDByID but returns preId.
		if(gameLevelData.levelInfoDataList == null || gameLevelData.levelInfoDataList.Count <= 0){
			return string.Empty;
		}
		
		for(int i = 0 ; i < gameLevelData.levelInfoDataList.Count ; i ++){
			if(gameLevelData.levelInfoDataList[i].id == _id){
				return gameLevelData.levelInfoDataList[i].preId;
			}
		}
		
		return string.Empty;
	}
	#endregion
	
	private Texture2D LoadTexture(string path){
		Texture2D textreAsset = null;
		// A missing asset only logs a warning and returns null.
		textreAsset = Resources.Load(path, typeof(Texture2D)) as Texture2D;
		if (textreAsset == null)
		{
			Debug.LogWarning("can not find the texture asset in " + path);
			return textreAsset;
		}
		return textreAsset;
	}
	
	public void AddTexture2D(string uname, Texture2D texture){
		// Null textures are never cached, and an existing name is overwritten rather than
		// rejected.
		if(texture == null){
			Debug.Log("texture is null!!! name = " + uname);
			return ;
		}
		
		if(textureDic.ContainsKey(uname)){
			textureDic[uname] = texture;
		}else{
			textureDic.Add(uname, texture);
		}
	}
	
	public Texture2D GetTexture2D(string path){
		try{
			Texture2D texture = null;
			// On a cache miss the texture is loaded and cached. A path that fails to load stays
			// uncached, so each later call retries Resources.Load. Any exception, such as a null
			// path in TryGetValue, is logged and gives null.
			textureDic.TryGetValue(path,out texture);
			
			if (texture == null){
				texture = LoadTexture(path);
				AddTexture2D(path, texture);
			}
			return texture;
		}catch(System.Exception ex){
			Debug.LogException(ex);
			return null;
		}
	}
	
	//price format: a comma before the last two digits
	public string FormatPrice(float price){
		// Zero returns "0.00". Otherwise a comma goes before the last two characters of the
		// default float text, so 1999 becomes "19,99". A one-character result such as 5 makes
		// Insert throw.
		if(price == 0){
			return "0.00";
		}
		
		string pStr = price.ToString();
		
		int length = pStr.Length;
		string ret = pStr.Insert(length - 2 , ",");
		
		return ret;
	}
	
	/// <summary>
	/// Path-keyed cache filled by AddTexture2D and GetTexture2D. CheckLocalFiles creates it, so it
	/// exists from construction onward.
	/// </summary>
	public System.Collections.Generic.Dictionary<string,Texture2D > textureDic;
}
