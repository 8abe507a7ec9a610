/*
 * Rebinds the shot, bomb, slow and pause actions for keyboard and joystick. A rebind button
 * redraws all labels, records the target action, shows a prompt and installs a capture handler in
 * m_update. Update calls that handler every frame until any key goes down. The handler then stores
 * the captured name in the config, redraws the labels and clears m_update. A later button press
 * replaces the handler and redraws the labels, so only one capture is ever pending.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionKeyConfig : MonoBehaviour
    {
        /// <summary>
        /// Order maps to key1..key4 and button1Name..button4Name in both capture switches.
        /// </summary>
        private enum ConfigButton
        {
            Shot = 0,
            Bomb,
            Slow,
            Pose,
        }

        /// <summary>
        /// Target of the pending capture, set by the On* handlers before the capture handler is
        /// installed.
        /// </summary>
        private ConfigButton m_configButton;

        private ConfigData m_config;
        private delegate void UpdateFunc();
        /// <summary>
        /// Null when idle; otherwise KeyConfigUpdate or JoyConfigUpdate, polled from Update.
        /// </summary>
        private UpdateFunc m_update;

        [SerializeField]
        private Text
            m_joyShotText,
            m_joyBombText,
            m_joySlowText,
            m_joyPauseText;
        [SerializeField]
        private Text
            m_keyShotText,
            m_keyBombText,
            m_keySlowText,
            m_keyPauseText;
        

		private void Start ()
        {
            // All reads in UpdateButtonText and all writes in the capture handlers go through this
            // field.
            m_config = Singleton<GameManager>.Instance.configData;

            UpdateButtonText();
		}

        private void Update()
        {
            if(m_update != null) {
                m_update();
            }
        }

        /// <summary>
        /// Starts from the characters typed this frame. The branches below replace them with fixed
        /// names for shift, alt, ctrl, space and escape, since modifier keys add no characters.
        /// Pressing "z" with Shot pending stores key1 = "z", shown as "Shot : z".
        /// </summary>
        private void KeyConfigUpdate()
        {
            if( Input.anyKeyDown ) {
                string str = Input.inputString;

                //リミット対策
                if( Input.GetKeyDown( KeyCode.LeftShift ) ) {
                    str = "left shift";
                } else if( Input.GetKeyDown( KeyCode.RightShift ) ) {
                    str = "right shift";
                } else if( Input.GetKeyDown( KeyCode.LeftAlt ) ) {
                    str = "left alt";
                } else if( Input.GetKeyDown( KeyCode.RightAlt ) ) {
                    str = "right alt";
                } else if( Input.GetKeyDown( KeyCode.LeftControl ) ) {
                    str = "left ctrl";
                } else if( Input.GetKeyDown( KeyCode.RightControl ) ) {
                    str = "right ctrl";
                } else if( Input.GetKeyDown( KeyCode.Space ) ) {
                    str = "space";
                } else if( Input.GetKeyDown( KeyCode.Escape ) ) {
                    str = "escape";
                }


                // An empty string, such as after an arrow key or mouse click, leaves the binding
                // unchanged, but the capture still ends below.
                if( str.Length > 0 ) {
                    switch( m_configButton ) {
                        case ConfigButton.Shot: m_config.key1 = str; break;
                        case ConfigButton.Bomb: m_config.key2 = str; break;
                        case ConfigButton.Slow: m_config.key3 = str; break;
                        case ConfigButton.Pose: m_config.key4 = str; break;
                    }
                }

                

                // Redrawing removes the "please key" prompt; clearing m_update stops the per-frame
                // polling.
                UpdateButtonText();

                m_update = null;
            }
        }

        /// <summary>
        /// Tests input buttons Button1 to Button16 in order, so if several go down in the same
        /// frame the lowest number wins.
        /// </summary>
        private void JoyConfigUpdate()
        {
            if( Input.anyKeyDown ) {
                string str = string.Empty;

                if( Input.GetButtonDown( "Button1" ) ) {
                    str = "Button1";
                } else if( Input.GetButtonDown( "Button2" ) ) {
                    str = "Button2";
                } else if( Input.GetButtonDown( "Button3" ) ) {
                    str = "Button3";
                } else if( Input.GetButtonDown( "Button4" ) ) {
                    str = "Button4";
                } else if( Input.GetButtonDown( "Button5" ) ) {
                    str = "Button5";
                } else if( Input.GetButtonDown( "Button6" ) ) {
                    str = "Button6";
                } else if( Input.GetButtonDown( "Button7" ) ) {
                    str = "Button7";
                } else if( Input.GetButtonDown( "Button8" ) ) {
                    str = "Button8";
                } else if( Input.GetButtonDown( "Button9" ) ) {
                    str = "Button9";
                } else if( Input.GetButtonDown( "Button10" ) ) {
                    str = "Button10";
                } else if( Input.GetButtonDown( "Button11" ) ) {
                    str = "Button11";
                } else if( Input.GetButtonDown( "Button12" ) ) {
                    str = "Button12";
                } else if( Input.GetButtonDown( "Button13" ) ) {
                    str = "Button13";
                } else if( Input.GetButtonDown( "Button14" ) ) {
                    str = "Button14";
                } else if( Input.GetButtonDown( "Button15" ) ) {
                    str = "Button15";
                } else if( Input.GetButtonDown( "Button16" ) ) {
                    str = "Button16";
                }

                // Empty when the key pressed was none of the sixteen buttons, e.g. a keyboard key;
                // the binding stays and the capture ends.
                if( str.Length > 0 ) {
                    switch( m_configButton ) {
                        case ConfigButton.Shot: m_config.button1Name = str; break;
                        case ConfigButton.Bomb: m_config.button2Name = str; break;
                        case ConfigButton.Slow: m_config.button3Name = str; break;
                        case ConfigButton.Pose: m_config.button4Name = str; break;
                    }
                }

                UpdateButtonText();

                m_update = null;
            }
        }

        /// <summary>
        /// Redrawing first replaces any prompt left from an unfinished capture before this action's
        /// prompt is shown.
        /// </summary>
        public void OnKeyShotButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Shot;
            m_keyShotText.text = "please key";
            m_update = KeyConfigUpdate;
        }

        public void OnKeyBombButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Bomb;
            m_keyBombText.text = "please key";
            m_update = KeyConfigUpdate;
        }

        public void OnKeySlowButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Slow;
            m_keySlowText.text = "please key";
            m_update = KeyConfigUpdate;
        }

        public void OnKeyPauseButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Pose;
            m_keyPauseText.text = "please key";
            m_update = KeyConfigUpdate;
        }

        public void OnJoyShotButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Shot;
            m_joyShotText.text = "please key";
            m_update = JoyConfigUpdate;
        }

        public void OnJoyBombButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Bomb;
            m_joyBombText.text = "please key";
            m_update = JoyConfigUpdate;
        }

        public void OnJoySlowButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Slow;
            m_joySlowText.text = "please key";
            m_update = JoyConfigUpdate;
        }

        public void OnJoyPauseButton()
        {
            UpdateButtonText();

            m_configButton = ConfigButton.Pose;
            m_joyPauseText.text = "please key";
            m_update = JoyConfigUpdate;
        }

        /// <summary>
        /// Rebuilds all eight labels as "Action : value" from the config, e.g. button2Name
        /// "Button3" gives "Bomb : Button3".
        /// </summary>
        private void UpdateButtonText()
        {
            m_keyShotText.text = "Shot : " + m_config.key1;
            m_keyBombText.text = "Bomb : " + m_config.key2;
            m_keySlowText.text = "Slow : " + m_config.key3;
            m_keyPauseText.text = "Pause : " + m_config.key4;
            m_joyShotText.text = "Shot : " + m_config.button1Name;
            m_joyBombText.text = "Bomb : " + m_config.button2Name;
            m_joySlowText.text = "Slow : " + m_config.button3Name;
            m_joyPauseText.text = "Pause : " + m_config.button4Name;
        }

    }
}
