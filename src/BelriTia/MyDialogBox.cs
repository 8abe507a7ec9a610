/*
 * Shows a message and, on OK or Cancel, records which one was pressed, hides itself, and then
 * calls the callback given to ShowDialogBox. Both buttons call the same callback, so it reads isOK
 * to tell them apart.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelriTia {
	public class MyDialogBox : MonoBehaviour
	{
		public delegate void DialogCallback();

		bool m_isOK = false;
		bool m_isClick = false;
		DialogCallback m_callback; 
		[SerializeField]
		Text m_message;

		public void ShowDialogBox(string message, DialogCallback callback)
		{
			m_message.text = message;
			m_isOK = false;
			m_isClick = false;
			gameObject.SetActive(true);
			m_callback = callback;
		}

		public void OnButtonClick_OK()
		{
			m_isOK = true;
			m_isClick = true;
			gameObject.SetActive(false);

			m_callback ();
		}

		public void OnButtonClick_Cancel()
		{
			m_isClick = true;
			gameObject.SetActive(false);

			m_callback ();
		}

		public bool isOK
		{
			get {
				return m_isOK;
			}
		}

		public bool isClick
		{
			get {
				return m_isClick;
			}
		}
	}
}
