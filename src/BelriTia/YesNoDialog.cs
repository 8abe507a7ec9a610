/*
 * Shows a caption and a message and reports the user's choice to a caller-supplied callback. Yes,
 * No and Close each follow the same path. Each sets the result flag, invokes the callback with the
 * dialog itself, then destroys the dialog's game object. Because the callback runs before Destroy,
 * it can still read isYes, message and caption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelriTia {
    public class YesNoDialog : MonoBehaviour {

        /// <summary>
        /// Both text fields are assigned in the Inspector, and message and caption read and write
        /// them directly.
        /// </summary>
        [SerializeField] Text m_captionText;
        [SerializeField] Text m_messageText;

        /// <summary>
        /// Only OnYesButton sets this to true; every other exit leaves it false.
        /// </summary>
        bool m_isYes = false;

        public delegate void YesNoCallback(YesNoDialog dlg);
        YesNoCallback m_YesNoCallback;

        void Start() {
        }

        public void Close() {
            // Closing is reported to the callback the same way as pressing No.
            m_isYes = false;
            if (m_YesNoCallback != null) {
                m_YesNoCallback(this);
            }
            Destroy(gameObject);
        }
        /// <summary>
        /// YESボタンイベント
        /// </summary>
        public void OnYesButton() {
            m_isYes = true;
            if (m_YesNoCallback != null) {
                m_YesNoCallback(this);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// NOボタンイベント
        /// </summary>
        public void OnNoButton() {
            m_isYes = false;
            if (m_YesNoCallback != null) {
                m_YesNoCallback(this);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// YesNoCallBack
        /// </summary>
        public YesNoCallback yesNoCallback {
            get {
                return m_YesNoCallback;
            }
            set {
                m_YesNoCallback = value;
            }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string message {
            get {
                return m_messageText.text;
            }
            set {
                m_messageText.text = value;
            }
        }

        /// <summary>
        /// 題名
        /// </summary>
        public string caption {
            get {
                return m_captionText.text;
            }
            set {
                m_captionText.text = value;
            }
        }

        /// <summary>
        /// YESボタンならTRUE
        /// </summary>
        public bool isYes {
            get {
                return m_isYes;
            }
        }

    }
}
