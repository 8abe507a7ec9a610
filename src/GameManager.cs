/*
 * Keeps the game-wide session state in one singleton: a bit set of mode flags read through boolean
 * properties, the chosen character, difficulty and weapon, score counters, and player and boss
 * references that other components set and read. The constructor creates default save and config
 * data. LoadConfig and GameData_Load replace them from files under persistentDataPath, and
 * SaveConfig and GameData_Save write them back. After a run, UpdateRanking inserts the current
 * score into the current difficulty's ranking and refreshes that difficulty's hiScore.
 * GameData_Load falls back to the older save format, converts it with SaveDataConverter_Ver1ToVer2
 * and rewrites the file.
 */
using UnityEngine;
using System;
using BelriTia;
using EnemyClass;
using GameData;
using MyTools;

public class GameManager : Singleton<GameManager>
{

	/// <summary>
	/// Each member is a separate bit, so several can be held in m_flags at once; for example
	/// AutoShot|IsPose is 0x05. A new member must take an unused power of two, or it would share a
	/// bit with an existing flag.
	/// </summary>
	[System.Flags]
	public enum GameFlags : int
	{
		None          = 0x00,
		AutoShot      = 0x01,
		GetItemAll    = 0x02,
		IsPose        = 0x04,
		IsTalk        = 0x08,
		ExtraFlag     = 0x10,
		PracticeFlag  = 0x20,
		ReplayFlag    = 0x40,
		IsContinue    = 0x80,
		BossFlag      = 0x100,
		BulletDestroyFlag = 0x200,
		GameOver          = 0x400,
		GameClear         = 0x800,
		PracticeBossFlag  = 0x1000,
		SlowMotionFlag    = 0x2000,
	}

	/// <summary>
	/// Selects one of the five stage-data blocks in nowDifficultyStageData, GetRank and
	/// UpdateRanking. A value outside 0–4 makes the first two return null and leaves UpdateRanking
	/// with nothing to do.
	/// </summary>
	[System.Serializable]
	public enum DifficultyMode : int
	{
		Easy = 0,
		Normal = 1,
		Hard = 2,
		Lunatic = 3,
		Extra = 4,
	}

	/// <summary>
	/// UpdateRanking stores the integer value in RankingData.charactorID, so reordering members
	/// changes how saved rankings read back.
	/// </summary>
	[System.Serializable]
	public enum Charactor : int
	{
		Reimu,
		Marisa,
		Satori,
		Koisi,
		Unknown
	}

	[System.Serializable]
	public enum CharaWeapon : int
	{
		WeaponA,
		WeaponB,
		WeaponC,
	}

	public const float FADE_TIME = 0.2f;

	/// <summary>
	/// m_staticFPS is initialised with the same literal rather than with this constant, so changing
	/// one does not change the other.
	/// </summary>
	public const float STATIC_FPS = 0.0166f;

	/// <summary>
	/// This subfolder of persistentDataPath holds config.cfg and save.data on every platform except
	/// Android.
	/// </summary>
	public const string SAVE_DIRECTORY_NAME = "BridavoTH01";

	//セーブデータの暗号化に使うキー
	private const string SAVEDATA_KEYWORD_1 = "r8CkaOHxt4eZhhvZ";
	/// <summary>
	/// KEYWORD_1 is used only by LoadData_Ver1 to read the older format. KEYWORD_2 is used both to
	/// write and to read the current format, so every save is written with it.
	/// </summary>
	private const string SAVEDATA_KEYWORD_2 = "r8CkaOHxt4eZhhvD";

	//ランキングの人数
	private const int RANKING_MAX = 50;
	private const int MAX_STAGE = 6;
	private const int MAX_SPELL = 128; //スペカの数
	private const int MAX_BOSS = 7;

	/// <summary>
	/// Creating defaults here means saveData and configData are never null before a load.
	/// GameData_Load and LoadConfig replace them only when a file is read successfully.
	/// </summary>
	public GameManager()
	{
		m_saveData = new GameData.SaveData(RANKING_MAX,MAX_SPELL);
		m_configData = new ConfigData();
	}

	public float fadeTime
	{
		get
		{
			return FADE_TIME;
		}
	}

	/// <summary>
	/// Because the field is static, the value is shared by every instance, although the property
	/// reads and writes it as if it belonged to one instance.
	/// </summary>
	private static bool m_loadBGM = true;
	public bool loadBGM
	{
		get
		{
			return m_loadBGM;
		}
		set
		{
			m_loadBGM = value;
		}
	}

	private MovePad m_movePad;
	public MovePad movePad
	{
		get
		{
			return m_movePad;
		}
		set
		{
			m_movePad = value;
		}
	}

	private TouchPad m_screenTouchPad;
	public TouchPad screenTouchPad
	{
		get
		{
			return m_screenTouchPad;
		}
		set
		{
			m_screenTouchPad = value;
		}
	}

	private float m_staticFPS = 0.0166f;
	public float staticFPS
	{
		get
		{
			return m_staticFPS;
		}
		set
		{
			m_staticFPS = value;
		}
	}

	/// <summary>
	/// Starts with only AutoShot set. GetFlags, OnFlags and OffFlags read and write the same bits
	/// as the named boolean properties, so both ways of access always agree.
	/// </summary>
	private GameFlags m_flags = GameFlags.AutoShot;

	/// <summary>
	/// Returns true if any of the given bits is set, not all of them. For example,
	/// GetFlags(IsPose|IsTalk) is true when only IsTalk is on, and GetFlags(None) is always false.
	/// </summary>
	public bool GetFlags(GameFlags flags)
	{
		return (m_flags & flags) != 0;
	}

	public void OnFlags(GameFlags flags)
	{
		m_flags |= flags;
	}

	public void OffFlags(GameFlags flags)
	{
		// Clears only the given bits and leaves every other flag as it was.
		m_flags &= ~flags;
	}

	/// <summary>
	/// There are exactly three slots, so valid boss indices are 0–2.
	/// </summary>
	private Transform[] m_bossTransforms = new Transform[3];
	public Transform GetBossTransform(int index)
	{

		// Only the upper bound is checked: an index of 3 or more returns null, while a negative
		// index throws IndexOutOfRangeException.
		if(m_bossTransforms.Length > index){
			return m_bossTransforms[index];
		}
		return null;
	}

	public void SetBossTransforms(int index,Transform trans)
	{
		// An index of 3 or more is ignored with no error. A negative index throws.
		if(m_bossTransforms.Length > index){
			m_bossTransforms[index] = trans;
		}
	}

	private int m_randomSeed;
	public int randomSeed
	{
		get
		{
			return m_randomSeed;
		}
		set
		{
			m_randomSeed = value;
		}
	}

	/// <summary>
	/// This is the entry count of each difficulty's ranking array, because the constructor passes
	/// RANKING_MAX to SaveData.
	/// </summary>
	public int maxRanking
	{
		get
		{
			return RANKING_MAX;
		}
	}

	/// <summary>
	/// GameData_Load and the version conversion replace this object as a whole, so a reference
	/// obtained from saveData before a load keeps pointing at the old data.
	/// </summary>
	private GameData.SaveData m_saveData;
	public GameData.SaveData saveData
	{
		get
		{
			return m_saveData;
		}
	}

	private ConfigData m_configData;
	public ConfigData configData
	{
		get
		{
			return m_configData;
		}
	}
	
	private PlayerController m_player;
	public PlayerController player
	{
		get
		{
			return m_player;
		}
		set
		{
			m_player = value;
		}
	}

	private GameObject m_playerObj;
	public GameObject playerObj
	{
		get
		{
			return m_playerObj;
		}
		set
		{
			m_playerObj = value;
		}
	}

	private Transform m_playerTrans;
	public Transform playerTransform
	{
		get
		{
			return m_playerTrans;
		}
		set
		{
			m_playerTrans = value;
		}
	}

	private Boss m_boss;
	public Boss nowBoss
	{
		get
		{
			return m_boss;
		}
		set
		{
			m_boss = value;
		}
	}

	private float m_spawnTimer;
	public float spawnTimer
	{
		get
		{
			return m_spawnTimer;
		}
		set
		{
			m_spawnTimer = value;
		}
	}

	private uint m_frameCount;
	public uint frameCount
	{
		get
		{
			return m_frameCount;
		}
		set
		{
			m_frameCount = value;
		}
	}

	/// <summary>
	/// This is the same bit as GameFlags.AutoShot, which is on by default through the initial value
	/// of m_flags.
	/// </summary>
	public bool autoShot
	{
		get
		{
			return ((m_flags&GameFlags.AutoShot) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.AutoShot;}
			else{ m_flags &= ~GameFlags.AutoShot; }
		}
	}


	private int m_nowStageIndex = 0;
	public int nowStageIndex
	{
		get
		{
			return m_nowStageIndex;
		}
		set
		{
			m_nowStageIndex = value;
		}
	}

	public bool getItemAllFlag
	{
		get
		{
			return ((m_flags&GameFlags.GetItemAll) != 0);
		}
		set
		{
			if(value){  m_flags |= GameFlags.GetItemAll; }
			else{  m_flags &= ~GameFlags.GetItemAll; }
		}
	}

	private Charactor m_charactor;
	public Charactor charactor
	{
		get
		{
			return m_charactor;
		}
		set
		{
			m_charactor = value;
		}
	}

	private DifficultyMode m_difficulty = DifficultyMode.Normal;
	public DifficultyMode difficulty
	{
		get
		{
			return m_difficulty;
		}
		set
		{
			m_difficulty = value;
		}
	}

	private CharaWeapon m_weapon;
	public CharaWeapon weapon
	{
		get
		{
			return m_weapon;
		}
		set
		{
			m_weapon = value;
		}
	}

	/// <summary>
	/// Returns null only if m_difficulty holds a value outside the enum.
	/// </summary>
	public GameData.StageData nowDifficultyStageData
	{
		get
		{

			switch(m_difficulty)
			{
				case DifficultyMode.Easy:
					return m_saveData.easyMode;
				case DifficultyMode.Normal:
					return m_saveData.normalMode;
				case DifficultyMode.Hard:
					return m_saveData.hardMode;
				case DifficultyMode.Lunatic:
					return m_saveData.lunaticMode;
				case DifficultyMode.Extra:
					return m_saveData.extraMode;
				default:
					break;
			}
			return null;
		}
	}


	public bool extraFlag
	{
		get
		{
			return ((m_flags&GameFlags.ExtraFlag) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.ExtraFlag; }
			else{ m_flags &= ~GameFlags.ExtraFlag; }
		}
	}

	public bool practiceFlag
	{
		get
		{
			return ((m_flags&GameFlags.PracticeFlag) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.PracticeFlag; }
			else{ m_flags &= ~GameFlags.PracticeFlag; }
		}
	}

	public bool practiceBossFlag
	{
		get
		{
			return ((m_flags&GameFlags.PracticeBossFlag) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.PracticeBossFlag; }
			else{ m_flags &= ~GameFlags.PracticeBossFlag; }
		}		
	}

	public bool replayFlag
	{
		get
		{
			return ((m_flags&GameFlags.ReplayFlag) != 0);
		}
		set
		{
			if(value){  m_flags |= GameFlags.ReplayFlag; }
			else{ m_flags &= ~GameFlags.ReplayFlag;}
		}
	}

	public bool continueFlag
	{
		get
		{
			return ((m_flags&GameFlags.IsContinue) != 0);
		}
		set
		{
			if(value){  m_flags |= GameFlags.IsContinue; }
			else{ m_flags &= ~GameFlags.IsContinue; }
		}
	}

	public bool bossFlag
	{
		get
		{
			return ((m_flags&GameFlags.BossFlag) != 0);
		}
		set
		{
			if(value){  m_flags |= GameFlags.BossFlag; }
			else{ m_flags &= ~GameFlags.BossFlag; }
		}
	}

	public bool bulletDestroyFlag
	{
		get
		{
			return ((m_flags&GameFlags.BulletDestroyFlag) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.BulletDestroyFlag; }
			else{ m_flags &= ~GameFlags.BulletDestroyFlag;}
		}
	}
	
	private int m_score = 0;
	public int score
	{
		set
		{
			m_score = value;
		}
		get
		{
			return m_score;
		}
	}

	/// <summary>
	/// Starts at 10000. Nothing in this class updates m_hiScore from score or from the save data's
	/// per-difficulty hiScore.
	/// </summary>
	private int m_hiScore = 10000;
	public int hiScore
	{
		set
		{
			m_hiScore = value;
		}
		get
		{
			return m_hiScore;
		}
	}

	private int m_scoreCount = 0;
	public int scoreCount
	{
		set
		{
			m_scoreCount = value;
		}
		get
		{
			return m_scoreCount;
		}
	}
	private int m_powerCount = 0;
	public int powerCount
	{
		set
		{
			m_powerCount = value;
		}
		get
		{
			return m_powerCount;
		}
	}
	private int m_grazeCount = 0;
	public int grazeCount
	{
		set
		{
			m_grazeCount = value;
		}
		get
		{
			return m_grazeCount;
		}
	}


	public bool isTalk
	{
		get
		{
			return ((m_flags&GameFlags.IsTalk) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.IsTalk; }
			else{ m_flags &= ~GameFlags.IsTalk; }
		}
	}

	public bool isPose
	{
		get
		{
			return ((m_flags&GameFlags.IsPose) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.IsPose; }
			else{ m_flags &= ~GameFlags.IsPose; }
		}
	}


	public bool gameOverFlag
	{
		get
		{
			return ((m_flags&GameFlags.GameOver) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.GameOver; }
			else{ m_flags &= ~GameFlags.GameOver; }
		}
	}

	public bool gameClear
	{
		get
		{
			return ((m_flags&GameFlags.GameClear) != 0);
		}
		set
		{
			if(value){ m_flags |= GameFlags.GameClear; }
			else{ m_flags &= ~GameFlags.GameClear; }
		}
	}
	/// <summary>
	/// Only the upper bound is checked: an index at or past Length returns null, while a negative
	/// index throws. The other Get…Rank methods follow the same rule.
	/// </summary>
	public RankingData GetEasyRank(int index)
	{
		if(index >= m_saveData.easyMode.ranking.Length){
			return null;
		}
		return m_saveData.easyMode.ranking[index];
	}

	public RankingData GetNormalRank(int index)
	{
		if(index >= m_saveData.normalMode.ranking.Length){
			return null;
		}
		return m_saveData.normalMode.ranking[index];
	}

	public RankingData GetHardRank(int index)
	{
		if(index >= m_saveData.hardMode.ranking.Length){
			return null;
		}
		return m_saveData.hardMode.ranking[index];
	}

	public RankingData GetLunaticRank(int index)
	{
		if(index >= m_saveData.lunaticMode.ranking.Length){
			return null;
		}
		return m_saveData.lunaticMode.ranking[index];
	}

	public RankingData GetExtraRank(int index)
	{
		if(index >= m_saveData.extraMode.ranking.Length){
			return null;
		}
		return m_saveData.extraMode.ranking[index];
	}

	/// <summary>
	/// Returns null for a mode outside the enum, as well as for an index past the end of the chosen
	/// ranking.
	/// </summary>
	public RankingData GetRank(DifficultyMode mode,int index)
	{
		switch(mode){
			case DifficultyMode.Easy:
				return GetEasyRank(index);
			case DifficultyMode.Normal:
				return GetNormalRank(index);
			case DifficultyMode.Hard:
				return GetHardRank(index);
			case DifficultyMode.Lunatic:
				return GetLunaticRank(index);
			case DifficultyMode.Extra:
				return GetExtraRank(index);
		default:
			break;
		}
		return null;
	}

	/// <summary>
	/// There is no bounds check here: an index outside 0..ranking.Length-1 throws. The array slot
	/// is replaced with the given object rather than copied into.
	/// </summary>
	public void SetEasyRank(int index,RankingData rankData)
	{
		m_saveData.easyMode.ranking[index] = rankData;
	}

	public void SetNormalRank(int index,RankingData rankData)
	{
		m_saveData.normalMode.ranking[index] = rankData;
	}

	public void SetHardRank(int index,RankingData rankData)
	{
		m_saveData.hardMode.ranking[index] = rankData;
	}

	public void SetLunaticRank(int index,RankingData rankData)
	{
		m_saveData.lunaticMode.ranking[index] = rankData;
	}

	public bool SaveConfig()
	{
		string path = System.String.Empty;

		try
		{
			// Android keeps config.cfg directly in persistentDataPath; other platforms use the
			// SAVE_DIRECTORY_NAME subfolder. CreateDirectory makes that folder if it is absent and
			// leaves it alone if it exists. LoadConfig, GameData_Save and both loaders build the
			// same paths, so a change here must be repeated in all of them.
			if(Application.platform == RuntimePlatform.Android)
			{
				path = Application.persistentDataPath + "/config.cfg";
			}
			else
			{
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME);
				path = Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME + "/config.cfg";
			}
			// Any exception from directory creation or from writing is caught below, logged, and
			// reported as false.
			SaveObject.SaveXML<ConfigData>(path, m_configData);
		}
		catch(System.Exception)
		{
			Debug.Log("config.cfg... Failed Save.");
			return false;
		}
		return true;
	}


	/// <summary>
	/// Returns true and keeps the current config if LoadXML returns null. If loading throws, for
	/// example because the file is missing, it writes the current m_configData to disk through
	/// SaveConfig and returns false.
	/// </summary>
	public bool LoadConfig()
	{
		string path = System.String.Empty;
		try
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				path = Application.persistentDataPath + "/config.cfg";
			}
			else
			{
				path = Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME + "/config.cfg";
			}
			ConfigData data = SaveObject.LoadXML<ConfigData>(path);
			
			if(data != null)
			{
				m_configData = data;
			}
		}
		catch(System.Exception ex)
		{
			ConfigData data = new ConfigData();
			SaveConfig();
			Debug.Log("Not Found config.cfg");
			Debug.LogWarning(ex.ToString());
			return false;
		}		
		return true;
	}


	/// <summary>
	/// Inserts newRank above the first entry it strictly beats, then reinserts the displaced entry
	/// from the next place on, so every lower entry shifts down one and the last one drops off.
	/// Returns the new entry's index, or -1 if it beats none. Recursion goes at most as deep as the
	/// list is long, and every entry must be non-null.
	/// </summary>
	private int _UpdateRanking(RankingData newRank,RankingData[] rank,int start = 0)
	{
		RankingData data;
		for(int i=start; i < rank.Length; i++)
		{
			// An equal score never displaces, so a tie lands below the existing entry; a displaced
			// entry (start above 0) takes the next place at once.
			if(newRank.score > rank[i].score || start > 0)
			{
				// The displaced entry must be copied out first, because rank[i] is overwritten
				// field by field in place. Entry objects are reused, not swapped, so a RankingData
				// obtained earlier from GetRank shows the new values afterwards.
				data = new RankingData();
				data.score = rank[i].score;
				data.name  = rank[i].name;
				data.day = rank[i].day;
				data.isClear = rank[i].isClear;
				data.year = rank[i].year;
				data.charactorID = rank[i].charactorID;
				data.month = rank[i].month;

				rank[i].name = newRank.name;
				rank[i].score = newRank.score;
				rank[i].charactorID = newRank.charactorID;
				rank[i].year = newRank.year;
				rank[i].month = newRank.month;
				rank[i].day = newRank.day;
				rank[i].isClear = newRank.isClear;

				// Example: scores [500,300,100] and a new 400. At i=0, 400>500 fails. At i=1 the
				// slot becomes 400, and 300 is passed on with start 2, overwriting slot 2 at once.
				// 100 is then passed on with start 3, where the loop does not run. The result is 1
				// and the list becomes [500,400,300].
				_UpdateRanking(data,rank,i + 1);
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the 0-based place of the new entry, or -1 if it ranks nowhere or the difficulty is
	/// out of range. The name is always "User", and isClear keeps RankingData's default.
	/// </summary>
	public int UpdateRanking()
	{
		int newRank = -1;
		// Uses local time. Only year, month and day are kept.
		System.DateTime date = System.DateTime.Now;
		RankingData nowRank = new RankingData();
		nowRank.score = score;
		nowRank.name  = "User";
		nowRank.charactorID = (int)charactor;
		nowRank.year = date.Year;
		nowRank.day = date.Day;
		nowRank.month = date.Month;

		switch(m_difficulty)
		{
			case DifficultyMode.Easy:
				newRank = _UpdateRanking(nowRank,m_saveData.easyMode.ranking);
				// hiScore is reset to the top entry's score even when the new score did not place,
				// so it always mirrors ranking[0].
				m_saveData.easyMode.hiScore = GetEasyRank(0).score;
				break;
			case DifficultyMode.Normal:
				newRank = _UpdateRanking(nowRank,m_saveData.normalMode.ranking);
				m_saveData.normalMode.hiScore = GetNormalRank(0).score;
				break;
			case DifficultyMode.Hard:
				newRank = _UpdateRanking(nowRank,m_saveData.hardMode.ranking);
				m_saveData.hardMode.hiScore = GetHardRank(0).score;
				break;
			case DifficultyMode.Lunatic:
				newRank = _UpdateRanking(nowRank,m_saveData.lunaticMode.ranking);
				m_saveData.lunaticMode.hiScore = GetLunaticRank(0).score;
				break;
			case DifficultyMode.Extra:
				newRank = _UpdateRanking(nowRank,m_saveData.extraMode.ranking);
				m_saveData.extraMode.hiScore = GetExtraRank(0).score;
				break;

		}
		return newRank;
	}


	/// <summary>
	/// Always writes with KEYWORD_2, so after any successful save the file is in the format
	/// LoadData_Ver2 reads.
	/// </summary>
	public bool GameData_Save()
	{
		string path = System.String.Empty;
		try
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				path = Application.persistentDataPath + "/save.data";
			}
			else
			{
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME);
				path = Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME + "/save.data";
			}
			SaveObject.SaveAES(path,SAVEDATA_KEYWORD_2,m_saveData);
		}
		catch(System.Exception ex)
		{
			Debug.Log("save.data... Failed Save.");
			Debug.Log(ex.ToString());
			return false;
		}
		return true;
	}

	/// <summary>
	/// Neither this method nor LoadAES is guarded by a try here, so failures propagate;
	/// GameData_Load calls it only inside a try block.
	/// </summary>
	public SaveData LoadData_Ver1()
	{
		string path = System.String.Empty;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			path = Application.persistentDataPath + "/save.data";
		}
		else
		{
			path = Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME + "/save.data";
		}
		// The as cast yields null if the decrypted object is not the older SaveData type.
		return (SaveObject.LoadAES(path,SAVEDATA_KEYWORD_1) as SaveData);
	}

	public GameData.SaveData LoadData_Ver2()
	{
		string path = System.String.Empty;

		if(Application.platform == RuntimePlatform.Android)
		{
			path = Application.persistentDataPath + "/save.data";
		}
		else
		{
			path = Application.persistentDataPath + "/" + SAVE_DIRECTORY_NAME + "/save.data";
		}
		// A missing file gives null instead of an exception, so GameData_Load keeps the default
		// data and returns true without writing anything.
		if(System.IO.File.Exists(path)){
			return (SaveObject.LoadAES(path,SAVEDATA_KEYWORD_2) as GameData.SaveData);
		}
		return null;
	}

	/// <summary>
	/// The fallback runs only when reading the current format throws. It tries the older key and
	/// format, converts and saves the result. If the old read returns null or throws, it saves the
	/// current data, overwriting the unreadable file. It returns false after any fallback, even a
	/// successful conversion.
	/// </summary>
	public bool GameData_Load()
	{
		try
		{
			GameData.SaveData newData = LoadData_Ver2();
			if(newData != null){
				m_saveData = newData;
			}
		}
		catch(System.Exception ex)
		{
			try{
				//乾痒い処理ｗｗｗｗ
				Debug.Log("Convert Ver1 To Ver2");
				SaveData saveData = LoadData_Ver1();
				if(saveData != null){
					m_saveData = SaveDataConverter_Ver1ToVer2(saveData);
					GameData_Save();
				}else{
					// The older loader gave no data, so the current in-memory data, the defaults
					// unless set earlier, is written in the current format.
					GameData_Save();
				}
			}catch(System.Exception){
				Debug.Log("Not Found save.data");
				Debug.Log(ex.ToString());
				Debug.Log("CreateSaveData");
				// Both formats failed, so the current in-memory data is written over save.data.
				GameData_Save();
			}
			//ここまで
			return false;
		}

		return true;
	}

	/// <summary>
	/// Koisi and Unknown both print as "Unknown". Example: rank 3, score 12345 and month 5 give
	/// "\t03 / Name : ... / Score : 0000012345 / ..." with the month written as "05".
	/// </summary>
	public static string MakeRankText(int rank,string name,int score,int year,int month,int day,Charactor chara)
	{
		string selectPlayerName = "Reimu";
		switch(chara)
		{
			case Charactor.Reimu:
				selectPlayerName = "Reimu";
				break;
			case Charactor.Marisa:
				selectPlayerName = "Marisa";
				break;
			case Charactor.Satori:
				selectPlayerName = "Satori";
				break;
			default:
				selectPlayerName = "Unknown";
				break;
		}	
		
		return "\t" + rank.ToString("00") + " / Name : " + name + " / Score : " + score.ToString("0000000000") + " / " + year.ToString() + "/" + month.ToString("00") + "/" + day.ToString("00") + " / Player : " + selectPlayerName;

	}
	private int m_replaySpeed = 1;
	public int replaySpeed
	{
		get
		{
			return m_replaySpeed;
		}
		set
		{
			m_replaySpeed = value;
		}
	}

	/// <summary>
	/// Builds a fresh GameData.SaveData from the constants and copies hi scores, spell clears,
	/// stage flags and rankings for the four difficulties from Easy to Lunatic. Extra is left at
	/// the new object's defaults.
	/// </summary>
	public GameData.SaveData SaveDataConverter_Ver1ToVer2(SaveData saveData)
	{
		GameData.SaveData retVal = new GameData.SaveData(RANKING_MAX,MAX_SPELL);

		retVal.easyMode.hiScore  = saveData.easyStageData.hiScore;
		retVal.normalMode.hiScore = saveData.normalStageData.hiScore;
		retVal.hardMode.hiScore = saveData.hardStageData.hiScore;
		retVal.lunaticMode.hiScore = saveData.lunaticStageData.hiScore;

		// The two arrays list difficulties in the same order, so one difficultIndex addresses the
		// matching old and new block in every loop below.
		SaveData.StageData[] oldStageDatas = new SaveData.StageData[4]{
			saveData.easyStageData,
			saveData.normalStageData,
			saveData.hardStageData,
			saveData.lunaticStageData
		};

		GameData.StageData[] newStageDatas = new GameData.StageData[4]{
			retVal.easyMode,
			retVal.normalMode,
			retVal.hardMode,
			retVal.lunaticMode
		};

		int difficultIndex = 0;

		//スペルカードデータ
		for(difficultIndex = 0; difficultIndex < 4; difficultIndex++)
		{
			// The old per-stage bits are laid out one after another in the new spell list. Stage
			// slot 0 holds two spells (new 0–1), slot 1 holds three (2–4) and slot 2 holds four
			// (5–8). For example, spellClearFlags[1] with Spell3 maps to spellcard[4]. A set bit
			// becomes a challenge count and a clear count of 1.
			if((oldStageDatas[difficultIndex].spellClearFlags[0] & SaveData.SpellClearFlags.Spell1) != 0)
			{
				newStageDatas[difficultIndex].spellcard[0].challangeCount++;
				newStageDatas[difficultIndex].spellcard[0].clearCount++;
			}

			if((oldStageDatas[difficultIndex].spellClearFlags[0] & SaveData.SpellClearFlags.Spell2) != 0)
			{
				newStageDatas[difficultIndex].spellcard[1].challangeCount++;
				newStageDatas[difficultIndex].spellcard[1].clearCount++;
			}

			if((oldStageDatas[difficultIndex].spellClearFlags[1] & SaveData.SpellClearFlags.Spell1) != 0)
			{
				newStageDatas[difficultIndex].spellcard[2].challangeCount++;
				newStageDatas[difficultIndex].spellcard[2].clearCount++;
			}
			if((oldStageDatas[difficultIndex].spellClearFlags[1] & SaveData.SpellClearFlags.Spell2) != 0)
			{
				newStageDatas[difficultIndex].spellcard[3].challangeCount++;
				newStageDatas[difficultIndex].spellcard[3].clearCount++;
			}
			if((oldStageDatas[difficultIndex].spellClearFlags[1] & SaveData.SpellClearFlags.Spell3) != 0)
			{
				newStageDatas[difficultIndex].spellcard[4].challangeCount++;
				newStageDatas[difficultIndex].spellcard[4].clearCount++;
			}

			if((oldStageDatas[difficultIndex].spellClearFlags[2] & SaveData.SpellClearFlags.Spell1) != 0)
			{
				newStageDatas[difficultIndex].spellcard[5].challangeCount++;
				newStageDatas[difficultIndex].spellcard[5].clearCount++;
			}
			if((oldStageDatas[difficultIndex].spellClearFlags[2] & SaveData.SpellClearFlags.Spell2) != 0)
			{
				newStageDatas[difficultIndex].spellcard[6].challangeCount++;
				newStageDatas[difficultIndex].spellcard[6].clearCount++;
			}
			if((oldStageDatas[difficultIndex].spellClearFlags[2] & SaveData.SpellClearFlags.Spell3) != 0)
			{
				newStageDatas[difficultIndex].spellcard[7].challangeCount++;
				newStageDatas[difficultIndex].spellcard[7].clearCount++;
			}

			if((oldStageDatas[difficultIndex].spellClearFlags[2] & SaveData.SpellClearFlags.Spell4) != 0)
			{
				newStageDatas[difficultIndex].spellcard[8].challangeCount++;
				newStageDatas[difficultIndex].spellcard[8].clearCount++;
			}

		}
	
		//	----ここから以下、隠し難度を除いたステージデータのサポートとして----
		for(difficultIndex = 0; difficultIndex < 4; difficultIndex++)
		{
			// Only the Stage1–Stage3 arrival and clear flags are read from the old data. Any other
			// stage flag keeps whatever the new StageData starts with.
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage1_Arrival))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage1_Arrival);
			}
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage2_Arrival))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage2_Arrival);
			}
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage3_Arrival))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage3_Arrival);
			}
		}
		for(difficultIndex = 0; difficultIndex < 4; difficultIndex++)
		{
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage1_Clear))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage1_Clear);
			}
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage2_Clear))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage2_Clear);
			}
			if(oldStageDatas[difficultIndex].GetFlag(SaveData.StageStateFlags.Stage3_Clear))
			{
				newStageDatas[difficultIndex].EnableStageFlags(GameData.StageData.StageFlags.Stage3_Clear);
			}
		}
		//ここまで
		int rankingIndex = 0;
		//ランキングまで…
		for(difficultIndex = 0; difficultIndex < 4; difficultIndex++)
		{
			// The bound comes from the old Easy ranking and applies to all four difficulties, so
			// every old and new ranking must hold at least that many entries.
			for(rankingIndex = 0; rankingIndex < saveData.easyStageData.ranking.Length; rankingIndex++)
			{
				// Values are copied into the existing new entries. The old m_player value becomes
				// charactorID.
				newStageDatas[difficultIndex].ranking[rankingIndex].isClear = oldStageDatas[difficultIndex].ranking[rankingIndex].m_isClear;
				newStageDatas[difficultIndex].ranking[rankingIndex].charactorID = oldStageDatas[difficultIndex].ranking[rankingIndex].m_player;
				newStageDatas[difficultIndex].ranking[rankingIndex].score = oldStageDatas[difficultIndex].ranking[rankingIndex].m_score;
				newStageDatas[difficultIndex].ranking[rankingIndex].name = oldStageDatas[difficultIndex].ranking[rankingIndex].m_name;
				newStageDatas[difficultIndex].ranking[rankingIndex].year = oldStageDatas[difficultIndex].ranking[rankingIndex].m_year;
				newStageDatas[difficultIndex].ranking[rankingIndex].month = oldStageDatas[difficultIndex].ranking[rankingIndex].m_month;
				newStageDatas[difficultIndex].ranking[rankingIndex].day = oldStageDatas[difficultIndex].ranking[rankingIndex].m_day;
			}
		}
	
		return retVal;
	}
}
