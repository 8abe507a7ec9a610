/*
 * Builds the list of characters offered on the selection screen and lets the player cycle through
 * it and confirm a choice. Start fills m_charaList from the inspector array m_charactors. In extra
 * mode that list is filtered by save flags, and it is never left empty. m_index points into that
 * list and is shared by ChangeCharacter, the Next/Prev handlers and OnOKButton. Confirming writes
 * the chosen character into the GameManager singleton and fades to the loading or practice scene.
 * Returning fades to the title or the difficulty screen, depending on the extra flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class CharactorSelect : MonoBehaviour
    {
        /// <summary>
        /// Serializable so each entry can be filled in the inspector; m_chara is the value written
        /// to GameManager on confirm, and the other fields are only displayed.
        /// </summary>
        [System.Serializable]
        public class CharactorInfo
        {
            public GameManager.Charactor m_chara;
            public Sprite m_image;
            public string m_name;
            [Multiline(10)]
            public string m_info;
        }

        /// <summary>
        /// The four ID constants are slot positions in m_charaDatas, and CHARACTOR_COUNT sizes that
        /// array.
        /// </summary>
        private const int CHARACTOR_COUNT = 4;
        private const int ID_REIMU = 0;
        private const int ID_MARISA = 1;
        private const int ID_SATORI = 2;
        private const int ID_KOISI = 3;

        private int m_index;
        /// <summary>
        /// Filled in Start, in ID order, with the per-character data of the current difficulty's
        /// stage data.
        /// </summary>
        private GameData.CharactorData[] m_charaDatas;
        /// <summary>
        /// The characters actually offered; m_index indexes this list, so it must hold at least one
        /// entry before ChangeCharacter or the Next/Prev handlers run.
        /// </summary>
        private List<CharactorInfo> m_charaList;

        [SerializeField]
        private Text m_nameText;
        [SerializeField]
        private Text m_infoText;
        [SerializeField]
        private Image m_characterImage;
        /// <summary>
        /// In extra mode Start reads entries 0 to 3 directly and pairs them with the Reimu, Marisa,
        /// Satori and Koisi checks, so the array needs at least four entries in that order.
        /// </summary>
        [SerializeField]
        private CharactorInfo[] m_charactors;

        // Use this for initialization
        void Start ()
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            m_charaDatas = new GameData.CharactorData[CHARACTOR_COUNT];
            m_charaDatas[ID_REIMU] = gameMgr.nowDifficultyStageData.reimuData;
            m_charaDatas[ID_MARISA] = gameMgr.nowDifficultyStageData.marisaData;
            m_charaDatas[ID_SATORI] = gameMgr.nowDifficultyStageData.satoriData;
            m_charaDatas[ID_KOISI] = gameMgr.nowDifficultyStageData.koisiData;
            m_charaList = new List<CharactorInfo> ();
            // In extra mode a character is offered only if its WeaponA_NoContinue flag is set in
            // any of the four difficulty modes of the save data; for example, a flag set for
            // Marisa on Hard alone is enough to offer entry 1.
            if (gameMgr.extraFlag == true)
            {
                GameData.SaveData saveData = gameMgr.saveData;
                //REIMU
                if (saveData.easyMode.reimuData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.normalMode.reimuData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.hardMode.reimuData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.lunaticMode.reimuData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue))
                {
                    m_charaList.Add (m_charactors[0]);
                }

                //MARISA
                if (saveData.easyMode.marisaData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.normalMode.marisaData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.hardMode.marisaData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.lunaticMode.marisaData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue))
                {
                    m_charaList.Add (m_charactors[1]);
                }

                //SATORI
                if (saveData.easyMode.satoriData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.normalMode.satoriData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.hardMode.satoriData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.lunaticMode.satoriData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue))
                {
                    m_charaList.Add (m_charactors[2]);
                }

                //KOISI
                if (saveData.easyMode.koisiData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.normalMode.koisiData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.hardMode.koisiData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue) ||
                saveData.lunaticMode.koisiData.GetCharaFlags (GameData.CharactorData.CharactorFlags.WeaponA_NoContinue))
                {
                    m_charaList.Add (m_charactors[3]);
                }
            }
            else
            {
                // Outside extra mode, every inspector entry is offered in array order.
                for (int i = 0; i < m_charactors.Length; i++)
                {
                    m_charaList.Add (m_charactors[i]);
                }
            }

            // When no character qualifies, the first entry is added anyway with a warning, so the
            // list is never empty and the modulo in the button handlers never divides by zero.
            if (m_charaList.Count <= 0)
            {
                Debug.LogWarning ("キャラクターがいない!!");
                m_charaList.Add (m_charactors[0]);
            }
            // m_index still holds its default of 0 here, so the first offered character is shown.
            ChangeCharacter (m_index);
        }

        private void ChangeCharacter (int index)
        {
            if (m_charaList.Count == 0)
            {
                return;
            }
            m_nameText.text = m_charaList[index].m_name;
            m_infoText.text = m_charaList[index].m_info;
            m_characterImage.sprite = m_charaList[index].m_image;
            // Resizes the Image to the sprite's own pixel size, so portraits of different sizes
            // are shown unscaled.
            m_characterImage.SetNativeSize();
        }

        public void OnNextButton ()
        {
            // Wraps forward; with 3 entries, index 2 becomes (2 + 1) % 3 = 0.
            m_index = (m_index + 1) % m_charaList.Count;
            ChangeCharacter (m_index);
        }

        public void OnPrevButton ()
        {
            // Count is added before subtracting 1 because C#'s % keeps the sign of the left
            // operand; with 3 entries, index 0 becomes (0 + 3 - 1) % 3 = 2 instead of -1.
            m_index = (m_index + m_charaList.Count - 1) % m_charaList.Count;
            ChangeCharacter (m_index);
        }

        public void OnOKButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("DecisionSE");
            Singleton<GameManager>.Instance.charactor = m_charaList[m_index].m_chara;
            // The practice flag decides whether the run goes through the loading scene or to the
            // practice scene.
            if (Singleton<GameManager>.Instance.practiceFlag == false)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("NowLoading", Singleton<GameManager>.Instance.fadeTime);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("Practice", Singleton<GameManager>.Instance.fadeTime);
            }

        }

        public void OnReturnButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("CancelSE");
            // Extra mode returns to the title menu; otherwise the player goes back to difficulty
            // selection.
            if (Singleton<GameManager>.Instance.extraFlag == true)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("DifficultySelect", Singleton<GameManager>.Instance.fadeTime);
            }
        }
    }
}
