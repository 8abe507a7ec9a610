/*
 * Builds a records screen with two panels: one shows the ranking table for a chosen difficulty,
 * the other lists that difficulty's spell cards with clear and challenge counts. Each difficulty
 * button stores the mode, rebuilds both panels' text from GameManager save data and the
 * SpellcardList singleton, then sets the panel titles. Start opens on the Easy data. The change
 * button swaps which panel is active. Update polls MyInput every frame and leaves for the title
 * scene on button 2.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



namespace Scene {

    public class Result : MonoBehaviour {


		/// <summary>
		/// Inclusive spell id ranges. Every non-extra difficulty uses ids 0–24 (25 cards), and
		/// Extra uses 25–34 (10 cards). The same numbers double as indices into StageData.spellcard
		/// in UpdateSpellList.
		/// </summary>
		private const int NORMAL_SPELL_START	= 0;
		private const int NORMAL_SPELL_END		= 24;
		private const int EXTRA_SPELL_START		= 25;
		private const int EXTRA_SPELL_END		= 34;

		/// <summary>
		/// Inspector-bound references. Each Text holds one whole column, with one line per rank,
		/// and UpdateRank rebuilds them together.
		/// </summary>
		[Serializable]
		public class RankPanel {
			public GameObject m_rankPanelObject;
			public Text m_titleText;

			public Text m_number;
			public Text m_name;
			public Text m_score;
			public Text m_date;
			public Text m_charactor;
		}

		/// <summary>
		/// Inspector-bound references for the spell list. m_name, m_spellName and m_state are
		/// parallel columns, one line per spell.
		/// </summary>
		[Serializable]
		public class SpellPanel {
			public GameObject m_spellPanelObject;
			public Text m_titleText;

			public Text m_name;
			public Text m_spellName;
			public Text m_state;
		}

		private GameManager.DifficultyMode m_mode;
		/// <summary>
		/// Starts false, so the first OnChangeButton call hides the rank panel and shows the spell
		/// panel. After that it is true exactly while the spell panel is the one being shown.
		/// </summary>
		private bool m_changeFlag;
		
		[SerializeField]
		private RankPanel	m_rankPanel;
		[SerializeField]
		private SpellPanel	m_spellPanel;


        // Use this for initialization
        private void Start() {
			// Fills both panels with Easy data at once, so the screen never opens with empty
			// columns.
			OnEasyButton();
        }
        
        // Update is called once per frame
        private void Update() {
			// MyInput is advanced here before its button state is read in the same frame.
			Singleton<MyInput>.Instance.Update();
			if( Singleton<MyInput>.Instance.GetButton2Down() ) {
				OnReturnButton();
			}
        }

		/// <summary>
		/// Writes maxRanking lines into each of the five columns. Line n of every column belongs to
		/// rank n+1, so all columns must gain exactly one line per loop pass.
		/// </summary>
		private void UpdateRank( GameManager.DifficultyMode mode ) {
			
			// The columns are built by appending. Without this reset, switching difficulty would
			// pile the new rows under the old ones.
			m_rankPanel.m_date.text = string.Empty;
			m_rankPanel.m_name.text = string.Empty;
			m_rankPanel.m_number.text = string.Empty;
			m_rankPanel.m_score.text = string.Empty;
			m_rankPanel.m_charactor.text = string.Empty;


			for( int i = 0; i < Singleton<GameManager>.Instance.maxRanking; i++ ) {
				GameData.RankingData rankData = Singleton<GameManager>.Instance.GetRank( mode, i );

				if( rankData == null ) {

					// A rank with no record still writes one line to every column, so the columns
					// stay aligned. The number uses format "00", so i = 0 gives "01" and i = 9
					// gives "10".
					m_rankPanel.m_number.text		+= ( i+1 ).ToString( "00" ) + "\n";
					m_rankPanel.m_name.text			+= "User\n";
					m_rankPanel.m_score.text		+= "10000\n";
					m_rankPanel.m_date.text			+= "2015/01/01\n";
					m_rankPanel.m_charactor.text	+= "霊夢\n";

					continue;
				}


				
				m_rankPanel.m_number.text			+= ( i+1 ).ToString( "00" ) + "\n";
				m_rankPanel.m_name.text				+= rankData.name + "\n";
				m_rankPanel.m_score.text			+= rankData.score + "\n";
				// Each date part is zero-padded, so year 7, month 3, day 5 becomes "0007/03/05".
				m_rankPanel.m_date.text				+= "" + rankData.year.ToString( "0000" ) + "/" + rankData.month.ToString( "00" ) + "/" + rankData.day.ToString( "00" ) + "\n";
					
				// charactorID is stored as an int and compared against the enum cast to int. Any
				// value outside the four cases prints "Unknown", which keeps the line count
				// intact.
				switch( rankData.charactorID ) {
					case (int)GameManager.Charactor.Reimu: {
							m_rankPanel.m_charactor.text += "霊夢\n";
					}
						break;
					case (int)GameManager.Charactor.Marisa: {
							m_rankPanel.m_charactor.text += "魔理沙\n";
					}
						break;
					case (int)GameManager.Charactor.Satori: {
							m_rankPanel.m_charactor.text += "さとり\n";
					}
						break;
					case (int)GameManager.Charactor.Koisi: {
							m_rankPanel.m_charactor.text += "こいし\n";
					}
						break;
					default: {
							m_rankPanel.m_charactor.text += "Unknown\n";
					}
						break;
				}
			}
		}


		private void UpdateSpellList( GameManager.DifficultyMode mode ) {

			GameManager manager = Singleton<GameManager>.Instance;

			GameData.StageData stageData = null;

			int startNo = 0;
			int endNo	= 0;

			// Picks the save slot and the id range. The four ordinary difficulties share one id
			// range but keep separate StageData, so their counts are independent.
			switch( mode ) {
				case GameManager.DifficultyMode.Easy: {				stageData = manager.saveData.easyMode;		startNo = NORMAL_SPELL_START;	endNo = NORMAL_SPELL_END;	}
					break;
				case GameManager.DifficultyMode.Normal: {			stageData = manager.saveData.normalMode;	startNo = NORMAL_SPELL_START;	endNo = NORMAL_SPELL_END;	}
					break;
				case GameManager.DifficultyMode.Hard: {				stageData = manager.saveData.hardMode;		startNo = NORMAL_SPELL_START;	endNo = NORMAL_SPELL_END;	}
					break;
				case GameManager.DifficultyMode.Lunatic: {			stageData = manager.saveData.lunaticMode;	startNo = NORMAL_SPELL_START;	endNo = NORMAL_SPELL_END;	}
					break;
				case GameManager.DifficultyMode.Extra: {			stageData = manager.saveData.extraMode;		startNo = EXTRA_SPELL_START;	endNo = EXTRA_SPELL_END;	}
					break;
			}

			m_spellPanel.m_name.text	= string.Empty;
			m_spellPanel.m_spellName.text	= string.Empty;
			m_spellPanel.m_state.text	= string.Empty;



			SpellcardList spellUtil = Singleton<SpellcardList>.Instance;
			List<SpellcardList.Spell> list = spellUtil.list;


			int spellCount				= spellUtil.spellCount;
			
			// Keeps ids from startNo to endNo inclusive, sorted ascending. Each card's counts are
			// read from slot startNo + index, where index is its position in that order. The slot
			// therefore equals the id only when every id in the range appears exactly once. For
			// Extra, the first card reads spellcard[25].
			IOrderedEnumerable<SpellcardList.Spell> spells = list.Where( data => data.id >= startNo && data.id <= endNo ).OrderBy( data => data.id );

			int index = 0;


			foreach( var data in spells ) {
				int clearCount		= stageData.spellcard[startNo + index].clearCount;
				int challangeCount	= stageData.spellcard[startNo + index].challangeCount;

				// A card never challenged shows "????" for both its owner and its name, but its
				// state line is still written (as "0/0"), so the three columns stay aligned.
				if( challangeCount > 0 ) {
					m_spellPanel.m_name.text		+= data.charaName + "\n";
					m_spellPanel.m_spellName.text	+= data.name + "\n";
				} else {
					m_spellPanel.m_name.text		+= "????\n";
					m_spellPanel.m_spellName.text	+= "????\n";
				}


				// Both counts are capped at 9999 for display only, so 12000 shows as 9999. The
				// saved data is not changed.
				if( clearCount > 9999 ) {
					clearCount = 9999;
				}

				if( challangeCount > 9999 ) {
					challangeCount = 9999;
				}
				
				// Shown as clears over attempts, for example 3 clears in 10 tries gives "3/10".
				m_spellPanel.m_state.text			+= clearCount.ToString() + "/" + challangeCount.ToString() + "\n";

				index++;
			}
		}


        //  タイトルへもどるボタン
        public void OnReturnButton() {

			// Plays the cancel sound, then fades to TitleMenu over GameManager's fadeTime.
			SingletonMonoBehaviour<SoundPlayer>.Instance.playSE( "CancelSE" );
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }
		

		/// <summary>
		/// The five difficulty handlers differ only in the mode and the title strings. Each one
		/// rebuilds both panels, so the hidden panel is already current when OnChangeButton reveals
		/// it.
		/// </summary>
		public void OnEasyButton() {
			m_mode = GameManager.DifficultyMode.Easy;
			UpdateRank( m_mode );
			UpdateSpellList( m_mode );

			m_rankPanel.m_titleText.text	= "Easy Mode Rank";
			m_spellPanel.m_titleText.text	= "Easy スペルカード 一覧";
		}


		public void OnNormalButton() {
			m_mode = GameManager.DifficultyMode.Normal;
			UpdateRank( m_mode );
			UpdateSpellList( m_mode );

			m_rankPanel.m_titleText.text	= "Normal Mode Rank";
			m_spellPanel.m_titleText.text	= "Normal スペルカード 一覧";
		}

		public void OnHardButton() {
			m_mode = GameManager.DifficultyMode.Hard;
			UpdateRank( m_mode );
			UpdateSpellList( m_mode );

			m_rankPanel.m_titleText.text	= "Hard Mode Rank";
			m_spellPanel.m_titleText.text	= "Hard スペルカード 一覧";
		}

		public void OnLunaticButton() {
			m_mode = GameManager.DifficultyMode.Lunatic;
			UpdateRank( m_mode );
			UpdateSpellList( m_mode );

			m_rankPanel.m_titleText.text	= "Lunatic Mode Rank";
			m_spellPanel.m_titleText.text	= "Lunatic スペルカード 一覧";
		}


		public void OnExtraButton() {
			m_mode = GameManager.DifficultyMode.Extra;
			UpdateRank( m_mode );
			UpdateSpellList( m_mode );

			m_rankPanel.m_titleText.text	= "Extra Mode Rank";
			m_spellPanel.m_titleText.text	= "Extra スペルカード 一覧";
		}


		/// <summary>
		/// Activates exactly one of the two panel objects each call and flips the flag to match.
		/// </summary>
		public void OnChangeButton() {
			if( m_changeFlag ) {
				m_rankPanel.m_rankPanelObject.SetActive( true );
				m_spellPanel.m_spellPanelObject.SetActive( false );

				m_changeFlag = false;
			} else {
				m_rankPanel.m_rankPanelObject.SetActive( false );
				m_spellPanel.m_spellPanelObject.SetActive( true );

				m_changeFlag = true;
			}
		}

    }
}
