/*
 * Loads touch scale and language from the config into a slider, a label and a dropdown at start.
 * Slider changes are written back and shown with one decimal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSettingPage2 : MonoBehaviour
    {
        private ConfigData m_config;

        [SerializeField]
        private Dropdown m_language;
        [SerializeField]
        private Slider m_touchScaleSlider;
        [SerializeField]
        private Text m_touchScaleNumText;

        private void Start()
        {
            m_config = Singleton<GameManager>.Instance.configData;

            //タッチの大きさ
            m_touchScaleSlider.value = m_config.touchScale;
            m_touchScaleNumText.text = m_touchScaleSlider.value.ToString("0.0");
            m_language.value = (int)m_config.language;
        }

        public void OnTouchScale()
        {
            m_config.touchScale = m_touchScaleSlider.value;
            m_touchScaleNumText.text = m_touchScaleSlider.value.ToString("0.0");
        }

        public void OnChangeValue_Language(int idx)
        {
            // Reads the dropdown's value, not idx, and casts it directly, so the dropdown options
            // must be in enum order.
            m_config.language = (ConfigData.Language)m_language.value;
        }
    }
}
