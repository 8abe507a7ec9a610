/*
 * Same timed quadratic Bézier motion as BezierBy, except the control and end points are absolute
 * world positions rather than offsets from the start. The transform therefore ends exactly at
 * m_pointB's x and y.
 */
using UnityEngine;

namespace Action
{
	public class BezierTo : ActionBase
	{
		private float m_add = 0;
		private float m_t = 0;
		private Vector3 m_start;
		[SerializeField]
		private Vector3 m_pointA;
		[SerializeField]
		private Vector3 m_pointB;
		[SerializeField]
		private float m_time = 1;
		[SerializeField]
		private Transform m_transform;
		private bool m_oneTimeAction = true;

		protected override void Awake()
		{
			base.Awake();

			if (m_time <= 0)
			{
				m_time = 1;
			}

			m_add = 1.0f / m_time;

			if (m_transform == null)
			{
				m_transform = GetComponent<Transform> ();
			}
		}

		public override void Reset()
		{
			m_oneTimeAction = true;
			m_t = 0;
		}

		public override bool RunAction(float deltaTime)
		{
			bool run = true;

			if (m_oneTimeAction)
			{
				m_oneTimeAction = false;
				m_start = m_transform.position;
			}

			m_t += m_add * deltaTime;

			// Clamping overshoot to 1 makes the last step land exactly on the end point on the
			// same update that reports the action finished.
			if (m_t > 1)
			{
				m_t = 1;
				run = false;
			}

			Vector3 temp;
			temp = m_transform.position;

			float endWeight = m_t * m_t;
			float startWeight = (1 - m_t) * (1 - m_t);
			float controlWeight = 2 * (1 - m_t) * m_t;

			temp.x = startWeight * m_start.x + controlWeight * m_pointA.x + endWeight * m_pointB.x;
			temp.y = startWeight * m_start.y + controlWeight * m_pointA.y + endWeight * m_pointB.y;

			m_transform.position = temp;

			return run;
		}
	}
}
