/*
 * Speed settings page for three characters. Their parameters are copied from the config into
 * m_charaParams, and one is selected by m_charaIndex. Buttons step the normal or slow speed by 0.1
 * within 0.5 to 10 and show it as "x.x m/s". Two preview markers bounce within ±90 units of a
 * fixed centre at speed × 100 units per second. Cycling characters swaps the portrait, preview
 * sprites, name and speed texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSettingPage1 : MonoBehaviour
    {
        /// <summary>
        /// Display data per character; m_charactors is read with the same index as m_charaParams,
        /// so both must list characters in the same order.
        /// </summary>
        [System.Serializable]
        public struct CharaInfo
        {
            public string name;
            public Sprite charaImageSprite;
            public Sprite charaSprite;
        }
        private const int REIMU = 0;
        private const int MARISA = 1;
        private const int SATORI = 2;

        /// <summary>
        /// Step and clamp range, e.g. 9.95 + 0.1 = 10.05 is clamped to 10, and 0.55 - 0.1 = 0.45 to
        /// 0.5.
        /// </summary>
        private const float MAX_SPEED = 10f;
        private const float MIN_SPEED = 0.5f;
        private const float ADD_SPEED = 0.1f;

        private ConfigData m_config;
        private int m_charaIndex;

        [SerializeField]
        private Text
            m_speedText,
            m_slowSpeedText;
        [SerializeField]
        private Text m_charaName;
        [SerializeField]
        private Image m_charaImage;
        [SerializeField]
        private CharaInfo[] m_charactors;
        [SerializeField]
        private RectTransform
            m_normalSpeedChara,
            m_slowSpeedChara;
        /// <summary>
        /// Direction signs for the two previews, each flipped when its preview hits an edge.
        /// </summary>
        private float
            m_normalDir = 1f,
            m_slowDir = 1f;

        /// <summary>
        /// Taken from the normal preview only, so both previews bounce around that x even if the
        /// slow one starts elsewhere.
        /// </summary>
        private float m_posCenter;

        /// <summary>
        /// Three slots filled at Start in the order reimu, marisa, satori, matching m_charaIndex
        /// and the reset switch.
        /// </summary>
        private ConfigData.CharactorParameter[] m_charaParams
            = new ConfigData.CharactorParameter[3];

        private void Start()
        {
            m_config = Singleton<GameManager>.Instance.configData;

            // Reads reimu because m_charaIndex starts at 0.
            m_speedText.text = m_config.reimu.speed.ToString("0.0") + " m/s";
            m_slowSpeedText.text = m_config.reimu.slowSpeed.ToString("0.0") + " m/s";

            m_charaParams[0] = m_config.reimu;
            m_charaParams[1] = m_config.marisa;
            m_charaParams[2] = m_config.satori;

            m_posCenter = m_normalSpeedChara.position.x;
        }

        private void Update()
        {
            //通常移動
            var charaPos = m_normalSpeedChara.position;
            // Speed 2 at 60 fps moves 2 × 100 / 60 ≈ 3.33 units per frame. Passing centre + 90
            // snaps the x to that edge and reverses direction.
            charaPos.x += m_charaParams[m_charaIndex].speed * 100f * Time.deltaTime * m_normalDir;
            if( charaPos.x > m_posCenter + 90f ) {
                charaPos.x = m_posCenter + 90f;
                m_normalDir *= -1f;
            } else if( charaPos.x < m_posCenter - 90f ) {
                charaPos.x = m_posCenter - 90f;
                m_normalDir *= -1f;
            }
            m_normalSpeedChara.position = charaPos;

            //低速移動
            charaPos = m_slowSpeedChara.position;
            // Same bounce for the slow preview, with its own direction sign.
            charaPos.x += m_charaParams[m_charaIndex].slowSpeed * 100f * Time.deltaTime * m_slowDir;
            if( charaPos.x > m_posCenter + 90f ) {
                charaPos.x = m_posCenter + 90f;
                m_slowDir *= -1f;
            } else if( charaPos.x < m_posCenter - 90f ) {
                charaPos.x = m_posCenter - 90f;
                m_slowDir *= -1f;
            }
            m_slowSpeedChara.position = charaPos;
        }

        public void OnSpeedUp()
        {
            m_charaParams[m_charaIndex].speed += ADD_SPEED;
            if( m_charaParams[m_charaIndex].speed > MAX_SPEED ) {
                m_charaParams[m_charaIndex].speed = MAX_SPEED;
            }

            m_speedText.text = m_charaParams[m_charaIndex].speed.ToString("0.0") + " m/s";
        }

        public void OnSpeedDown()
        {
            m_charaParams[m_charaIndex].speed -= ADD_SPEED;
            if( m_charaParams[m_charaIndex].speed < MIN_SPEED ) {
                m_charaParams[m_charaIndex].speed = MIN_SPEED;
            }

            m_speedText.text = m_charaParams[m_charaIndex].speed.ToString("0.0") + " m/s";
        }

        public void OnSlowSpeedUp()
        {
            m_charaParams[m_charaIndex].slowSpeed += ADD_SPEED;
            if( m_charaParams[m_charaIndex].slowSpeed > MAX_SPEED ) {
                m_charaParams[m_charaIndex].slowSpeed = MAX_SPEED;
            }

            m_slowSpeedText.text = m_charaParams[m_charaIndex].slowSpeed.ToString("0.0") + " m/s";
        }

        public void OnSlowSpeedDown()
        {
            m_charaParams[m_charaIndex].slowSpeed -= ADD_SPEED;
            if( m_charaParams[m_charaIndex].slowSpeed < MIN_SPEED ) {
                m_charaParams[m_charaIndex].slowSpeed = MIN_SPEED;
            }

            m_slowSpeedText.text = m_charaParams[m_charaIndex].slowSpeed.ToString("0.0") + " m/s";
        }


        public void OnCharactorNext()
        {
            // Wraps forward: with three entries, index 2 goes to 0. m_charactors should hold no
            // more than three entries, since the same index reads m_charaParams.
            m_charaIndex = ( m_charaIndex + 1 ) % m_charactors.Length;

            m_charaImage.sprite = m_charactors[m_charaIndex].charaImageSprite;
            m_movePlayerImage.sprite = m_charactors[m_charaIndex].charaSprite;
            m_slowMovePlayerImage.sprite = m_charactors[m_charaIndex].charaSprite;
            m_charaName.text = m_charactors[m_charaIndex].name;

            m_speedText.text = m_charaParams[m_charaIndex].speed.ToString("0.0") + " m/s";
            m_slowSpeedText.text = m_charaParams[m_charaIndex].slowSpeed.ToString("0.0") + " m/s";
        }

        public void OnCharactorPrev()
        {
            // Adding Length before subtracting keeps the result non-negative: 0 becomes (0 + 3 -
            // 1) % 3 = 2.
            m_charaIndex = ( m_charaIndex + m_charactors.Length - 1 ) % m_charactors.Length;

            m_charaImage.sprite = m_charactors[m_charaIndex].charaImageSprite;
            m_movePlayerImage.sprite = m_charactors[m_charaIndex].charaSprite;
            m_slowMovePlayerImage.sprite = m_charactors[m_charaIndex].charaSprite;
            m_charaName.text = m_charactors[m_charaIndex].name;

            m_speedText.text = m_charaParams[m_charaIndex].speed.ToString("0.0") + " m/s";
            m_slowSpeedText.text = m_charaParams[m_charaIndex].slowSpeed.ToString("0.0") + " m/s";
        }

        public void OnCharactorParamReset()
        {
            // Only indices 0..2 trigger a reset; the texts are then reread from m_charaParams.
            switch( m_charaIndex ) {
                case 0: m_config.ResetParams_Reimu(); break;
                case 1: m_config.ResetParams_Marisa(); break;
                case 2: m_config.ResetParams_Satori(); break;
            }

            m_speedText.text = m_charaParams[m_charaIndex].speed.ToString("0.0") + " m/s";
            m_slowSpeedText.text = m_charaParams[m_charaIndex].slowSpeed.ToString("0.0") + " m/s";
        }

        /// <summary>
        /// Preview images whose sprite is swapped to the selected character's charaSprite.
        /// </summary>
        [SerializeField]
        public Image m_movePlayerImage;

        [SerializeField]
        public Image m_slowMovePlayerImage;
    }
}
