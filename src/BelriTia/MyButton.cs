/*
 * Swaps a target image between its pressed and normal sprites on pointer down and pointer up, so
 * the button shows its state while it is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BelriTia {
	public class MyButton : MonoBehaviour
	{
		[SerializeField]
		Sprite m_normal;
		[SerializeField]
		Sprite m_press;
		[SerializeField]
		Image m_targetGraphics;

		void Start()
		{
		}

		void Update()
		{

		}

		// ボタン押したとき
		public void OnPointerDown(BaseEventData e) {
			m_targetGraphics.sprite = m_press;
			
		}
		// ボタンを離したとき
		public void OnPointerUp(BaseEventData e) {
			m_targetGraphics.sprite = m_normal;				
		}


	}
}
