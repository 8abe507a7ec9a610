/*
 * Sound settings page. It shows BGM and SE volumes as whole percentages and steps them by 10%.
 * Each change is pushed to the SoundPlayer, and SE changes also play a sample sound. A toggle sets
 * or clears the EditBGM flag together with GameManager.loadBGM. A button swaps this panel for the
 * BGM selection panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSoundPage1 : MonoBehaviour
    {
        private ConfigData m_config;

        [SerializeField]
        private Text
            m_BGMText,
            m_SEText;
        [SerializeField]
        private Toggle m_editBGM_Toggle;
        [SerializeField]
        private GameObject m_bgmSelectPanel;

        private void Start()
        {
            m_config = Singleton<GameManager>.Instance.configData;

            //音量
            var bgm = m_config.bgmVolume * 100f;
            var se = m_config.seVolume * 100f;
            // "f0" rounds to a whole number, e.g. 0.7 shows "70%" and a drifted 0.70000005 still
            // shows "70%".
            m_BGMText.text = bgm.ToString("f0") + "%";
            m_SEText.text = se.ToString("f0") + "%";

            //BGM入れ替え
            m_editBGM_Toggle.isOn = m_config.GetFlags( ConfigData.ConfigFlags.EditBGM );

        }

        public void OnBGMVolUpButton()
        {
            // Steps of 0.1; the config's setter keeps the stored value within 0..1.
            m_config.bgmVolume += 0.1f;
            var vol = m_config.bgmVolume * 100f;
            m_BGMText.text = vol.ToString("f0") + "%";
            // Reads back from the config so the player gets the clamped value, not the raw sum.
            SingletonMonoBehaviour<SoundPlayer>.Instance.bgmVolume = m_config.bgmVolume;
        }

        public void OnBGMVolDownButton()
        {
            m_config.bgmVolume -= 0.1f;
            var vol = m_config.bgmVolume * 100f;
            m_BGMText.text = vol.ToString("f0") + "%";
            SingletonMonoBehaviour<SoundPlayer>.Instance.bgmVolume = m_config.bgmVolume;
        }

        public void OnSEVolUpButton()
        {
            m_config.seVolume += 0.1f;
            var vol = m_config.seVolume * 100f;
            m_SEText.text = vol.ToString("f0") + "%";
            SingletonMonoBehaviour<SoundPlayer>.Instance.seVolume = m_config.seVolume;
            // Plays a sample at the new volume so the change can be heard at once.
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("PlayerDeathSE");
        }

        public void OnSEVolDownButton()
        {
            m_config.seVolume -= 0.1f;
            var vol = m_config.seVolume * 100f;
            m_SEText.text = vol.ToString("f0") + "%";
            SingletonMonoBehaviour<SoundPlayer>.Instance.seVolume = m_config.seVolume;
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("PlayerDeathSE");
        }

        public void OnSelectBGMPanel()
        {
            // Hides this page itself and opens the selection panel in its place.
            this.gameObject.SetActive(false);
            m_bgmSelectPanel.SetActive(true);
        }

        public void OnEditBGMChecked()
        {
            // The config flag and GameManager.loadBGM are set together so they always agree.
            if( m_editBGM_Toggle.isOn ) {
                m_config.EnableFlags( ConfigData.ConfigFlags.EditBGM );
                Singleton<GameManager>.Instance.loadBGM = true;
            } else {
                m_config.DisableFlags( ConfigData.ConfigFlags.EditBGM );
                Singleton<GameManager>.Instance.loadBGM = false;
            }

        }
    }
}
