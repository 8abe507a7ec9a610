/*
 * Holds the progress and score records a game keeps per difficulty: SaveData owns five StageData
 * objects, and each StageData owns a ranking table, per-spell counters, four CharactorData records
 * and a stage flag set. Constructors allocate every nested object up front, so a new graph has no
 * null slots to check. Each flag set is changed through Enable/Disable methods that OR bits in or
 * mask them out, and is read by a Get method that is true when any bit of the given mask is set.
 * Every class is [Serializable], so BinaryFormatter can write the whole graph, private fields
 * included.
 */
using UnityEngine;
using System;


namespace GameData{
	/// <summary>
	/// ランキング用クラス
	/// </summary>
	[Serializable]
	public class RankingData
	{
		[Flags]
		public enum RankingDataFlags
		{
			None = 0,
			IsClear = 1,
		}

		/// <summary>
		/// Bit set behind isClear; it is zero (None) by default, so a new entry reads as not
		/// cleared.
		/// </summary>
		RankingDataFlags	m_flags;
		int					m_charactorID;	// キャラクタID
		/// <summary>
		/// Initializers give a new entry a placeholder score, date and name, which a newly built
		/// ranking slot keeps until they are overwritten.
		/// </summary>
		int 				m_score = 10000;		
		int 				m_year = 2015;
		int 				m_month = 1;
		int 				m_day = 1;
		string				m_name = "User";

		public RankingData(){}

		public int score{
			get{ return m_score; }
			set{ m_score = value; }
		}
		public int year{
			get{ return m_year; }
			set{ m_year = value; }
		}
		public int month{
			get{ return m_month; }
			set{ m_month = value; }
		}
		public int day{
			get{ return m_day; }
			set{ m_day = value; }
		}
		public int charactorID{
			get{ return m_charactorID; }
			set{ m_charactorID = value; }
		}
		public bool isClear{
			// True when the IsClear bit is set, whatever the other bits are.
			get{ return (m_flags & RankingDataFlags.IsClear) != 0 ? true : false; }
			set{
				if(value) {
					m_flags |= RankingDataFlags.IsClear;
				}
				else {
					// Clears only the IsClear bit and leaves any other flags as they are.
					m_flags &= ~RankingDataFlags.IsClear;
				}
			}
		}
		public string name{
			get{ return m_name; }
			set{ m_name = value; }
		}
	}

	/// <summary>
	/// スペルカードデータクラス
	/// </summary>
	[Serializable]
	public class SpellcardData
	{
		int m_challengeCount;
		int m_clearCount;

		public SpellcardData()
		{}

		public int challangeCount{
			get{
				return m_challengeCount;
			}
			set{
				m_challengeCount = value;
				// The clamp works only from above: setting 12000 stores 9999, while a negative
				// value is kept as given.
				if(m_challengeCount > 9999) {
					m_challengeCount = 9999;
				}
			}
		}
		public int clearCount{
			get{
				return m_clearCount;
			}
			set{
				m_clearCount = value;
				// Same upper clamp as the challenge count; the setter does not require clearCount
				// to stay at or below challangeCount.
				if(m_clearCount > 9999) {
					m_clearCount = 9999;
				}
			}
		}
	}

	/// <summary>
	/// キャラクタデータ用のクラス
	/// </summary>
	[Serializable]
	public class CharactorData
	{
		[Flags]
		public enum CharactorFlags
		{
			/// <summary>
			/// Each weapon has two bits, AllClear and then NoContinue, so weapon B uses 0x04/0x08
			/// and weapon C uses 0x10/0x20.
			/// </summary>
			WeaponA_AllClear 	= 0x00000001,
			WeaponA_NoContinue 	= 0x00000002,
			WeaponB_AllClear 	= 0x00000004,
			WeaponB_NoContinue 	= 0x00000008,
			WeaponC_AllClear 	= 0x00000010,
			WeaponC_NoContinue 	= 0x00000020,
		}

		CharactorFlags m_charaFlags;
		int m_hiScore;

		public CharactorData()
		{
		}

		public CharactorFlags charactorFlags{
			get{ return m_charaFlags; }
			set{ m_charaFlags = value; }
		}

		public void EnableCharaFlags( CharactorFlags flags )
		{
			m_charaFlags |= flags;
		}
		public void DisableCharaFlags( CharactorFlags flags )
		{
			// ANDs with the complement, which clears every bit in the mask and leaves the rest.
			m_charaFlags = (m_charaFlags) & ~(flags);
		}
		public bool GetCharaFlags( CharactorFlags flags )
		{
			// True if any bit of the mask is set, not all of them: GetCharaFlags(WeaponA_AllClear
			// | WeaponB_AllClear) is true when only weapon A is cleared.
			return (m_charaFlags & flags) != 0 ? true : false; 
		}
	}

	/// <summary>
	///StageState用クラス
	/// </summary>
	[Serializable]
	public class StageData
	{
		/// <summary>
		/// Stage state flags.
		/// </summary>
		[Flags]
		public enum StageFlags
		{
			/// <summary>
			/// The low six bits mark a stage as reached and the next six mark it as cleared, so
			/// each clear flag is its arrival flag shifted left by six: Stage1_Arrival 0x0001
			/// &lt;&lt; 6 = Stage1_Clear 0x0040.
			/// </summary>
			Stage1_Arrival 			= 0x0001,
			Stage2_Arrival 			= 0x0002,
			Stage3_Arrival 			= 0x0004,
			Stage4_Arrival 			= 0x0008,
			Stage5_Arrival 			= 0x0010,
			Stage6_Arrival 			= 0x0020,
			Stage1_Clear			= 0x0040,
			Stage2_Clear			= 0x0080,
			Stage3_Clear			= 0x0100,
			Stage4_Clear			= 0x0200,
			Stage5_Clear			= 0x0400,
			Stage6_Clear			= 0x0800,
		}

		StageFlags					m_stageFlags;			// フラグ	
		int 						m_hiScore;				// ハイスコア
		RankingData[]				m_ranking;				// ランキング
		SpellcardData[]				m_spellcard;			// スペカ
		CharactorData				m_reimuData;			// 霊夢データ
		CharactorData				m_marisaData;			// 魔理沙データ
		CharactorData				m_satoriData;			// サトリデータ
		CharactorData				m_koisiData;			// こいしデータ

		/// <summary>
		/// The argument sizes set the array lengths. Zero gives empty arrays, and a negative size
		/// throws OverflowException before any character data is created.
		/// </summary>
		public StageData( int maxRank, int maxSpell )
		{
			m_ranking = new RankingData[maxRank];
			m_spellcard = new SpellcardData[maxSpell];
			m_reimuData = new CharactorData();
			m_marisaData = new CharactorData();
			m_satoriData = new CharactorData();
			m_koisiData = new CharactorData();

			// Fills every slot, so callers can index ranking and spellcard without null checks.
			for(int i=0;i<maxRank;i++) {
				m_ranking[i] = new RankingData();
			}
			for(int i=0;i<maxSpell;i++) {
				m_spellcard[i] = new SpellcardData();
			}
		}

		/// <summary>
		/// Returns the live array, so writes to its elements change this StageData directly.
		/// </summary>
		public RankingData[] ranking{
			get { return m_ranking; }
		}
		public SpellcardData[] spellcard{
			get { return m_spellcard; }
		}
		public int hiScore{
			get { return m_hiScore; }
			set { m_hiScore = value; }
		}
		public StageFlags stageFlags{
			get { return m_stageFlags; }
			set { m_stageFlags = value; }
		}

		public bool GetStageFlags( StageFlags flags )
		{
			// Any-bit test, the same as in CharactorData.GetCharaFlags.
			return (m_stageFlags & flags) != 0 ? true : false ;
		}
		public void EnableStageFlags( StageFlags flags )
		{
			m_stageFlags |= flags;
		}
		public void DisableStageFlags( StageFlags flags )
		{
			m_stageFlags = (m_stageFlags) & ~(flags);
		}

		public CharactorData reimuData{
			get { return m_reimuData; }
		}
		public CharactorData marisaData{
			get { return m_marisaData; }
		}
		public CharactorData satoriData{
			get { return m_satoriData; }
		}
		public CharactorData koisiData{
			get { return m_koisiData; }
		}
	}

	/// <summary>
	/// セーブデータクラス
	/// </summary>
	[Serializable]
	public class SaveData
	{
		/// <summary>
		/// Matches the five StageData fields below, one per difficulty.
		/// </summary>
		const int DIFFICULTY_COUNT = 5;

		/// <summary>
		/// Save data flags.
		/// </summary>
		[Flags]
		public enum SaveDataFlags
		{
			NoContinue = 0x00000001,
			AllClear   = 0x00000002,
		}

		SaveDataFlags 	m_saveDataFlags;
		StageData 		m_easy;
		StageData 		m_normal;
		StageData 		m_hard;
		StageData 		m_lunatic;
		StageData 		m_extra;

		/// <summary>
		/// Passes the same ranking and spell sizes to all five difficulties.
		/// </summary>
		public SaveData( int maxRank, int maxSpell )
		{
			m_easy = new StageData( maxRank, maxSpell );
			m_normal = new StageData( maxRank, maxSpell );
			m_hard = new StageData( maxRank, maxSpell );
			m_lunatic = new StageData( maxRank, maxSpell );
			m_extra = new StageData( maxRank, maxSpell );
		}

		public StageData easyMode{
			get { return m_easy; }
		}
		public StageData normalMode{
			get { return m_normal; }
		}
		public StageData hardMode{
			get { return m_hard; }
		}
		public StageData lunaticMode{
			get { return m_lunatic; }
		}
		public StageData extraMode{
			get { return m_extra; }
		}

		public SaveDataFlags saveDataFlags{
			get{ return m_saveDataFlags; }
			set{ m_saveDataFlags = value; }
		}

		public void EnableSaveDataFlags( SaveDataFlags flags )
		{
			m_saveDataFlags |= flags;
		}
		public void DisableSaveDataFlags( SaveDataFlags flags )
		{
			m_saveDataFlags = (m_saveDataFlags) & ~(flags);
		}
		public bool GetSaveDataFlags( SaveDataFlags flags )
		{
			// True when any bit of the mask is set.
			return (m_saveDataFlags & flags) != 0 ? true : false; 
		}
	}

}
