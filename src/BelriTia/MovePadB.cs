/*
 * Analog move pad variant. On press and drag it takes the touch position's angle with Atan2,
 * truncates it to whole degrees for MyMath's cosine and sine lookup to form the direction, and
 * rotates the pad image to that angle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelriTia {
	public class MovePadB : MovePad
	{
		[SerializeField]
		GameObject m_imageObject;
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
		// タッチ位置とX軸とのなす角度を求め、その角度から方向ベクトルを算出。
		void updateDirection (Vector2 touchPos)
		{
			m_dir.x = 0.0f;
			m_dir.y = 0.0f;
			m_angle = 0.0f;

			float radians = Mathf.Atan2(touchPos.y, touchPos.x);
			m_angle = Mathf.Rad2Deg * radians;

			m_dir.x = MyMath.Instance.GetCos((int)m_angle);
			m_dir.y = MyMath.Instance.GetSin((int)m_angle);

			m_imageObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, m_angle);
		}

	}
}
