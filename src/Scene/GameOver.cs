/*
 * Drives the result screen shown after a run. Start displays the final score. Outside a replay, it
 * also asks GameManager to place the score in the ranking, shows the rank, and records clear flags
 * through ClearCheck. In a replay, the name field and the replay-save button are hidden. Edits to
 * the name field rename the replay and, when ranked, the ranking entry fetched in Start; m_rank
 * and m_rankData are shared between those two methods. The Next and replay-save buttons save game
 * data and fade on, except that a replay goes back to the Replay scene without saving.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;

namespace Scene
{
    public class GameOver : MonoBehaviour 
    {
        [SerializeField]
        private Text m_rankText;
        [SerializeField]
        private Text m_scoreText;

        [SerializeField]
        private GameObject m_inputFieldObject;
        [SerializeField]
        private InputField m_inputField;
        [SerializeField]
        private GameObject m_replaySaveButtonObject;

        /// <summary>
        /// Zero-based rank from UpdateRanking; a negative value means the score did not enter the
        /// ranking.
        /// </summary>
        private int m_rank;
        private RankingData m_rankData;
        // Use this for initialization
        void Start () 
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;

            //終わったスコアを取得
            m_scoreText.text = gameMgr.score.ToString();

            //リプレイ時はスキップ
            if (!gameMgr.replayFlag)
            {
                //ランクインしているかチェック
                m_rank = gameMgr.UpdateRanking();
                // The rank is shown one-based with two digits, so m_rank 0 is displayed as "01".
                if (m_rank >= 0)
                {
                    //該当のランキングデータを取得
                    m_rankData = gameMgr.GetRank(gameMgr.difficulty, m_rank);
                    //ランクを表示
                    m_rankText.text = (m_rank+1).ToString("00");
                }

                //全キャラクリアチェック
                ClearCheck();
            }
            else
            {
                //リプレイプレイ時どちらも消しておく
                m_replaySaveButtonObject.SetActive(false);
                m_inputFieldObject.SetActive(false);
            }
        }

        private void ClearCheck()
        {
            GameManager gameManager = Singleton<GameManager>.Instance;
            StageData difficultyData = gameManager.nowDifficultyStageData;

            //キャラクター判定
            CharactorData charaData;
            // Any other character value falls back to reimuData.
            switch (gameManager.charactor)
            {
            case GameManager.Charactor.Reimu:
                charaData = difficultyData.reimuData;
                break;
            case GameManager.Charactor.Marisa:
                charaData = difficultyData.marisaData;
                break;
            case GameManager.Charactor.Satori:
                charaData = difficultyData.satoriData;
                break;
            case GameManager.Charactor.Koisi:
                charaData = difficultyData.koisiData;
                break;
            default:
                charaData = difficultyData.reimuData;
                break;
            }

            //ゲームクリアチェック
            if (gameManager.gameClear)
            {
                gameManager.saveData.EnableSaveDataFlags (GameData.SaveData.SaveDataFlags.AllClear);
                if (!gameManager.continueFlag)
                {
                    gameManager.saveData.EnableSaveDataFlags (GameData.SaveData.SaveDataFlags.NoContinue);
                }

                // The per-character AllClear flag always goes with the weapon used; its NoContinue
                // flag is added only when no continue was used, and a weapon outside A to C
                // records only the save-wide flags.
                switch (gameManager.weapon)
                {
                case GameManager.CharaWeapon.WeaponA:
                    charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponA_AllClear);
                    if (!gameManager.continueFlag)
                    {
                        Debug.Log ("武装Aでノーコン達成");
                        charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponA_NoContinue);
                    }
                    break;
                case GameManager.CharaWeapon.WeaponB:
                    charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponB_AllClear);
                    if (!gameManager.continueFlag)
                    {
                        Debug.Log ("武装Bでノーコン達成");
                        charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponB_NoContinue);
                    }
                    break;
                case GameManager.CharaWeapon.WeaponC:
                    charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponC_AllClear);
                    if (!gameManager.continueFlag)
                    {
                        Debug.Log ("武装Cでノーコン達成");
                        charaData.EnableCharaFlags (CharactorData.CharactorFlags.WeaponC_NoContinue);
                    }
                    break;
                default:
                    break;
                }
            }
        }

        //次へボタン
        public void OnNextButton()
        {
            //リプレイの場合はリプレイ画面へ
            if (Singleton<GameManager>.Instance.replayFlag)
            {
                // A replay returns to the Replay scene without saving, because the replay run does
                // not change the ranking or flags.
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Replay", Singleton<GameManager>.Instance.fadeTime);
                return;
            }

            //練習モードの場合
            if (Singleton<GameManager>.Instance.practiceFlag)
            {
                //ゲームデータのセーブのみ
                Singleton<GameManager>.Instance.GameData_Save ();
                //リソースのリリースシーンへ
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("Practice", Singleton<GameManager>.Instance.fadeTime);
            }
            else
            {
                //ゲームデータのセーブのみ
                Singleton<GameManager>.Instance.GameData_Save ();
                //リソースのリリースシーンへ
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
            }
        }

        /// <summary>
        /// Saves before leaving, so the name typed into the input field is saved along with the
        /// game data.
        /// </summary>
        public void OnReplaySaveButton()
        {
            //ゲームデータ保存
            Singleton<GameManager>.Instance.GameData_Save();
            //リプレイ画面へ移動
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Replay", Singleton<GameManager>.Instance.fadeTime);
        }

        //名前入力値が変化したとき
        public void InputValueChange()
        {
            // The name field is hidden during replays, and this guard also keeps a replay from
            // renaming anything.
            if(!Singleton<GameManager>.Instance.replayFlag)
            {
                //リプレイ名の変更
                Singleton<ReplayRecorder>.Instance.name = m_inputField.text;
                //ランキングに入っていたら適用
                if(m_rank >= 0)
                {
                    // m_rankData comes from GetRank. Whether renaming it updates the stored ranking
                    // depends on that object being shared.
                    m_rankData.name = m_inputField.text;
                }
            }
        }
    }
}
