/*
 * Lets the user pick an MP3 file as background music for each of seven stages and their bosses,
 * fourteen slots in all. Start copies the stored paths from the game manager's config data into
 * fourteen labels and limits the file view to *.mp3. Each edit button calls OnEditButton with a
 * slot number. The file view's callback runs after the dialog closes, writes the chosen path into
 * both the config and the matching label, and raises the manager's loadBGM flag. OnReturnButton
 * swaps this page back for the first options page.
 */
using UnityEngine;
using UnityEngine.UI;
using BelriTia;

namespace Scene {
    public class OptionSoundPage2 : MonoBehaviour {
        /// <summary>
        /// Slot numbers passed to OnEditButton are cast to this enum, so button arguments must
        /// follow this order. Even values are stage tracks and odd values are the boss track of the
        /// same stage: 0 is Stage1, 3 is Stage2_Boss and 13 is StageEx_Boss.
        /// </summary>
        private enum BGM_ID {
            Stage1,
            Stage1_Boss,
            Stage2,
            Stage2_Boss,
            Stage3,
            Stage3_Boss,
            Stage4,
            Stage4_Boss,
            Stage5,
            Stage5_Boss,
            Stage6,
            Stage6_Boss,
            StageEx,
            StageEx_Boss,
        }

        /// <summary>
        /// Cached in Start and read again by every OnEditButton callback, so an edit relies on
        /// Start having already run.
        /// </summary>
        private ConfigData m_config;
        [SerializeField]
        private Text m_stage1_bgm_text;
        [SerializeField]
        private Text m_stage1_boss_bgm_text;
        [SerializeField]
        private Text m_stage2_bgm_text;
        [SerializeField]
        private Text m_stage2_boss_bgm_text;
        [SerializeField]
        private Text m_stage3_bgm_text;
        [SerializeField]
        private Text m_stage3_boss_bgm_text;
        [SerializeField]
        private Text m_stage4_bgm_text;
        [SerializeField]
        private Text m_stage4_boss_bgm_text;
        [SerializeField]
        private Text m_stage5_bgm_text;
        [SerializeField]
        private Text m_stage5_boss_bgm_text;
        [SerializeField]
        private Text m_stage6_bgm_text;
        [SerializeField]
        private Text m_stage6_boss_bgm_text;
        [SerializeField]
        private Text m_stageEx_bgm_text;
        [SerializeField]
        private Text m_stageEx_boss_bgm_text;

        /// <summary>
        /// Options page that OnReturnButton shows again when this page hides itself.
        /// </summary>
        [SerializeField]
        private GameObject m_page1Obj;

        /// <summary>
        /// Shared file picker. Its filter is set once in Start, and its isOk and selectItem are
        /// read inside the callback passed from OnEditButton.
        /// </summary>
        [SerializeField]
        private MyFileView m_fileView;

        /// <summary>
        /// Fills each label from the config, so the page opens showing the currently stored path
        /// for every slot.
        /// </summary>
        void Start() {
            m_config = Singleton<GameManager>.Instance.configData;

            m_stage1_bgm_text.text = m_config.stage1_bgm_path;
            m_stage2_bgm_text.text = m_config.stage2_bgm_path;
            m_stage3_bgm_text.text = m_config.stage3_bgm_path;
            m_stage4_bgm_text.text = m_config.stage4_bgm_path;
            m_stage5_bgm_text.text = m_config.stage5_bgm_path;
            m_stage6_bgm_text.text = m_config.stage6_bgm_path;
            m_stageEx_bgm_text.text = m_config.stageEx_bgm_path;

            m_stage1_boss_bgm_text.text = m_config.stage1_boss_bgm_path;
            m_stage2_boss_bgm_text.text = m_config.stage2_boss_bgm_path;
            m_stage3_boss_bgm_text.text = m_config.stage3_boss_bgm_path;
            m_stage4_boss_bgm_text.text = m_config.stage4_boss_bgm_path;
            m_stage5_boss_bgm_text.text = m_config.stage5_boss_bgm_path;
            m_stage6_boss_bgm_text.text = m_config.stage6_boss_bgm_path;
            m_stageEx_boss_bgm_text.text = m_config.stageEx_boss_bgm_path;

            // Limits the picker to files matching this pattern before any edit button can open it.
            m_fileView.filter = "*.mp3";
        }

        public void OnEditButton(int id) {
            // The lambda runs later, when the file view invokes its callback. Because id is
            // captured, the slot clicked is the one updated.
            m_fileView.ShowFileView(new MyFileView.FileViewCallback( ()=>{
                // Cancelling (isOk false), or confirming with nothing selected, leaves both the
                // config and the labels untouched.
                if (m_fileView.isOk) {
                    if (m_fileView.selectItem == null) {
                        return;
                    }

                    // Set before the switch, so an id outside 0 to 13 still raises the flag, then
                    // falls through to default without storing any path.
                    Singleton<GameManager>.Instance.loadBGM = true;

                    // Each case writes the path to the config first and then copies the config
                    // value into the label, so the label and the config show the same string.
                    switch ((BGM_ID)id) {
                        case BGM_ID.Stage1:
                            m_config.stage1_bgm_path = m_fileView.selectItem.pathName;
                            m_stage1_bgm_text.text = m_config.stage1_bgm_path;
                            break;
                        case BGM_ID.Stage1_Boss:
                            m_config.stage1_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage1_boss_bgm_text.text = m_config.stage1_boss_bgm_path;
                            break;
                        case BGM_ID.Stage2:
                            m_config.stage2_bgm_path = m_fileView.selectItem.pathName;
                            m_stage2_bgm_text.text = m_config.stage2_bgm_path;
                            break;
                        case BGM_ID.Stage2_Boss:
                            m_config.stage2_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage2_boss_bgm_text.text = m_config.stage2_boss_bgm_path;
                            break;
                        case BGM_ID.Stage3:
                            m_config.stage3_bgm_path = m_fileView.selectItem.pathName;
                            m_stage3_bgm_text.text = m_config.stage3_bgm_path;
                            break;
                        case BGM_ID.Stage3_Boss:
                            m_config.stage3_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage3_boss_bgm_text.text = m_config.stage3_boss_bgm_path;
                            break;
                        case BGM_ID.Stage4:
                            m_config.stage4_bgm_path = m_fileView.selectItem.pathName;
                            m_stage4_bgm_text.text = m_config.stage4_bgm_path;
                            break;
                        case BGM_ID.Stage4_Boss:
                            m_config.stage4_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage4_boss_bgm_text.text = m_config.stage4_boss_bgm_path;
                            break;
                        case BGM_ID.Stage5:
                            m_config.stage5_bgm_path = m_fileView.selectItem.pathName;
                            m_stage5_bgm_text.text = m_config.stage5_bgm_path;
                            break;
                        case BGM_ID.Stage5_Boss:
                            m_config.stage5_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage5_boss_bgm_text.text = m_config.stage5_boss_bgm_path;
                            break;
                        case BGM_ID.Stage6:
                            m_config.stage6_bgm_path = m_fileView.selectItem.pathName;
                            m_stage6_bgm_text.text = m_config.stage6_bgm_path;
                            break;
                        case BGM_ID.Stage6_Boss:
                            m_config.stage6_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stage6_boss_bgm_text.text = m_config.stage6_boss_bgm_path;
                            break;
                        case BGM_ID.StageEx:
                            m_config.stageEx_bgm_path = m_fileView.selectItem.pathName;
                            m_stageEx_bgm_text.text = m_config.stageEx_bgm_path;
                            break;
                        case BGM_ID.StageEx_Boss:
                            m_config.stageEx_boss_bgm_path = m_fileView.selectItem.pathName;
                            m_stageEx_boss_bgm_text.text = m_config.stageEx_boss_bgm_path;
                            break;
                        default:
                            break;
                    }
                }
            } ) );
        }

        /// <summary>
        /// Only toggles active states; the edits already made stay in m_config.
        /// </summary>
        public void OnReturnButton() {
            gameObject.SetActive(false);
            m_page1Obj.SetActive(true);
        }
    }
}
