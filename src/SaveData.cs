using UnityEngine;
using System;

/// <summary>
/// セーブデータクラス.
/// </summary>
[Serializable]
public class SaveData
{
	/// <summary>
	/// This class is in the global namespace and is a different type from GameData.SaveData. A
	/// BinaryFormatter file made from one does not load as the other.
	/// </summary>
	StageData m_easyData;
	StageData m_normalData;
	StageData m_hardData;
	StageData m_lunaticData;
	StageData m_exData;

	public SaveData( int maxRank, int maxStage )
	{
		// maxStage sizes the spell flag arrays, one SpellClearFlags word per stage.
		m_easyData = new StageData( maxRank, maxStage );
		m_normalData = new StageData( maxRank, maxStage );
		m_hardData = new StageData( maxRank, maxStage );
		m_lunaticData = new StageData( maxRank, maxStage );
		m_exData = new StageData( maxRank, maxStage );
	}

	public StageData easyStageData{
		get{ return m_easyData; }
	}
	public StageData normalStageData{
		get{ return m_normalData; }
	}
	public StageData hardStageData{
		get{ return m_hardData; }
	}
	public StageData lunaticStageData{
		get{ return m_lunaticData; }
	}
	public StageData exStageData{
		get{ return m_exData; }
	}

	/// <summary>
	/// ステージごとのセーブデータクラス.
	/// </summary>
	[Serializable]
	public class StageData
	{
		StageStateFlags		m_stageFlags;
		Score[] 			m_score_ranking;		// スコアランキング
		SpellClearFlags[]	m_spellClearFlags;
		SpellClearFlags[]	m_spellChallengeFlags;
		/// <summary>
		/// Starts at 10000, the same as the default score of a new Score row.
		/// </summary>
		int m_hiScore = 10000;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveData+StageData"/> class.
		/// </summary>
		/// <param name="maxRank">Max rank.</param>
		/// <param name="maxStage">Max stage.</param>
		public StageData( int maxRank, int maxStage )
		{
			// Only ranking slots get objects. The flag arrays hold enum values that start at 0,
			// meaning no spell bits set.
			m_score_ranking = new Score[maxRank];
			m_spellClearFlags = new SpellClearFlags[maxStage];
			m_spellChallengeFlags = new SpellClearFlags[maxStage];

			for(int i=0;i<maxRank;i++) {
				m_score_ranking[i] = new Score();
			}
		}

		/// <summary>
		/// ハイスコアを取得.
		/// </summary>
		public int hiScore
		{
			get{ return m_hiScore; }
			set{ m_hiScore = value; }
		}

		public StageStateFlags stageStateFlags
		{
			get{ return m_stageFlags;}
			set{ m_stageFlags = value;}
		}

		/// <summary>
		/// スコアランキングの配列を返す
		/// </summary>
		public Score[]	ranking
		{
			get{ return m_score_ranking;}
			set{ m_score_ranking = value;}
		}
		/// <summary>
		/// スペカ取得フラグ.
		/// </summary>
		public SpellClearFlags[]	spellClearFlags
		{
			get{ return m_spellClearFlags; }
			set{ m_spellClearFlags = value; }
		}

		public bool GetFlag( StageStateFlags flags )
		{
			return ((m_stageFlags & flags) != 0) ? true : false;
		}
		/// <summary>
		/// フラグのONのみ可能
		/// </summary>
		public void OnFlags( StageStateFlags flags )
		{
			// Several bits passed together are all set, or in OffFlags all cleared. Other bits are
			// left as they were.
			m_stageFlags |= flags;
		}
		/// <summary>
		/// フラグのOFFのみ可能
		/// </summary>
		public void OffFlags( StageStateFlags flags )
		{
			m_stageFlags = (m_stageFlags) & ~flags;
		}

		/// <summary>
		/// Sets the spell clear flag.
		/// </summary>
		/// <param name="stage">Stage.</param>
		/// <param name="index">Index.</param>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetSpellClearFlag( int stage, int index, bool flag )
		{
			// With a null array, setters do nothing and getters return false.
			if(m_spellClearFlags == null) return;

			if(flag) {
				// stage picks the array entry (0 to maxStage - 1) and index picks the bit. For
				// example, stage 2 with index 3 sets 0x8 in entry 2. Shift counts on int use only
				// their low 5 bits, so index 32 lands on bit 0.
				m_spellClearFlags[stage] |= (SpellClearFlags)(1 << index);
			}
			else {
				m_spellClearFlags[stage] &= ~((SpellClearFlags)(1 << index));
			}
		}
		/// <summary>
		/// Sets the spell challenge flag.
		/// </summary>
		/// <param name="stage">Stage.</param>
		/// <param name="index">Index.</param>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetSpellChallengeFlag( int stage, int index, bool flag )
		{
			if(m_spellClearFlags == null) return;
			if(flag) {
				m_spellChallengeFlags[stage] |= (SpellClearFlags)(1 << index);
			}
			else {
				m_spellChallengeFlags[stage] &= ~((SpellClearFlags)(1 << index));
			}

		}
		/// <summary>
		/// Gets the spell clear flag.
		/// </summary>
		/// <returns><c>true</c>, if spell clear flag was gotten, <c>false</c> otherwise.</returns>
		/// <param name="stage">Stage.</param>
		/// <param name="index">Index.</param>
		public bool GetSpellClearFlag( int stage, int index )
		{
			if(m_spellClearFlags == null) return false;
			// << binds tighter than &, so this tests flags & (1 << index).
			return ((int)m_spellClearFlags[stage] & 1 << index) != 0 ? true : false ;
		}
		/// <summary>
		/// Gets the spell challenge flag.
		/// </summary>
		/// <returns><c>true</c>, if spell challenge flag was gotten, <c>false</c> otherwise.</returns>
		/// <param name="stage">Stage.</param>
		/// <param name="index">Index.</param>
		public bool GetSpellChallengeFlag( int stage, int index )
		{
			if(m_spellClearFlags == null) return false;
			return ((int)m_spellChallengeFlags[stage] & 1 << index) != 0 ? true : false ;
		}
	}


	/// <summary>
	/// ランキング用クラス.
	/// </summary>
	[Serializable]
	public class Score
	{
		/// <summary>
		/// Public fields are serialized as they stand. The defaults give a filled placeholder row.
		/// </summary>
		public int m_player = 0;
		public bool	m_isClear = false;
		public int m_score = 10000;
		public int m_year = 2015;
		public int m_month = 1;
		public int m_day = 1;
		public string m_name = "User";
	}

	[Flags]
	public enum SpellClearFlags
	{
		Spell1 = 0x00000001,
		Spell2 = 0x00000002,
		Spell3 = 0x00000004,
		Spell4 = 0x00000008,
		Spell5 = 0x00000010,
		Spell6 = 0x00000020,
		Spell7 = 0x00000040,
		Spell8 = 0x00000080,
		Spell9 = 0x00000100,
		Spell10 = 0x00000200,
		Spell11 = 0x00000400,
		Spell12 = 0x00000800,
		Spell13 = 0x00001000,
		Spell14 = 0x00002000,
		Spell15 = 0x00008000,
		Spell16 = 0x00010000,
	}

	/// <summary>
	/// Stage state flags.
	/// </summary>
	[Flags]
	public enum StageStateFlags
	{
		/// <summary>
		/// Same layout as GameData.StageData.StageFlags: stage n Clear equals stage n Arrival
		/// &lt;&lt; 6.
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

}
