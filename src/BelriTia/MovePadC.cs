/*
 * Four-way move pad variant. A touch counts only when it is at least 35 units out on one axis and
 * strictly within 35 on the other, so a diagonal touch such as (50, 50) leaves both direction and
 * angle at zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelriTia {
	public class MovePadC : MovePad
	{
		public override void OnDrag (BaseEventData e)
		{
			base.OnDrag (e);
			updateDirection (touchPosition);
		}

		public override void OnPointerDown (BaseEventData e)
		{
			base.OnPointerDown (e);
			updateDirection (touchPosition);
		}

		public override void OnPointerUp (BaseEventData e)
		{
			base.OnPointerUp (e);
		}

		void updateDirection (Vector2 touchPos)
		{
			m_dir.x = 0.0f;
			m_dir.y = 0.0f;
			m_angle = 0.0f;
			if (touchPos.x >= 35 && touchPos.y > -35 && touchPos.y < 35) {
				m_dir.x = +1.0f;
				m_angle = 0.0f;
			} else if (touchPos.x <= -35 && touchPos.y > -35 && touchPos.y < 35) {
				m_dir.x = -1.0f;
				m_angle = 180.0f;
			}
			if (touchPos.y >= 35 && touchPos.x > -35 && touchPos.x < 35) {
				m_dir.y = +1.0f;
				m_angle = 90.0f;
			} else if (touchPos.y <= -35 && touchPos.x > -35 && touchPos.x < 35) {
				m_dir.y = -1.0f;
				m_angle = 270.0f;
			}
		}


	}
}
