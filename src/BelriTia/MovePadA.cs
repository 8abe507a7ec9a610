/*
 * Defines the shared move pad base and an eight-way variant. MovePad holds the direction and angle
 * that other code reads, and zeroes them on pointer up unless the pad is still touched. MovePadA
 * recomputes both on press and drag, turning each axis into -1, 0 or +1 with a 35-unit dead zone.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelriTia {
	public class MovePad : TouchPad
	{
		protected float m_angle;
		protected Vector2 m_dir = new Vector2(0.0f, 0.0f);

		protected override void Start ()
		{
			base.Start ();
		}

		public override void OnPointerUp (BaseEventData e)
		{
			base.OnPointerUp (e);
			// Another pointer's release leaves the held pad as it is.
			if (isTouch) return;
			m_angle = 0.0f;
			m_dir.Set (0.0f, 0.0f);
		}

		public float angle {
			get {
				return m_angle;
			}
		}

		public Vector2 direction {
			get {
				return m_dir;
			}
		}
	}

	public class MovePadA : MovePad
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

		// タッチ位置から方向ベクトルと角度を求めます。
		// X,Yの移動量で方向を判別。
		// Atan2で角度算出。
		void updateDirection (Vector2 touchPos)
		{
			m_dir.x = 0.0f;
			m_dir.y = 0.0f;
			m_angle = 0.0f;
			if(touchPos.x >= +35)
			{
				m_dir.x = +1.0f;
			}else if(touchPos.x <= -35)
			{
				m_dir.x = -1.0f;
			}
			if(touchPos.y >= +35)
			{
				m_dir.y = +1.0f;
			}else if(touchPos.y <= -35)
			{
				m_dir.y = -1.0f;
			}
			// For example, a touch at (50, 50) gives direction (1, 1), left unnormalized, and 45
			// degrees; inside the dead zone both are zero and Atan2(0, 0) gives 0.
			m_angle = Mathf.Rad2Deg * Mathf.Atan2(m_dir.y, m_dir.x);
		}
	}
}
