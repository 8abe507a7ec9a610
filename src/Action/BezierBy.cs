/*
 * Moves a transform along a quadratic Bézier curve over m_time seconds. Both control points are
 * offsets from the position captured on the first step after Reset. Only x and y are written, and
 * z keeps its current value.
 */
using UnityEngine;

namespace Action
{
    public class BezierBy : ActionBase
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

            // Progress per second; e.g. m_time 2 gives 0.5, so t reaches 1 after two seconds of
            // steps. A non-positive time was replaced with 1 so the division is defined.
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

            if (m_t > 1)
            {
                m_t = 1;
                run = false;
            }

            Vector3 temp;
            temp = m_transform.position;

            // Weights of a quadratic Bézier curve; at t = 0.5 they are 0.25 for the start, 0.5 for
            // the control point and 0.25 for the end, and they always sum to 1.
            float endWeight = m_t * m_t;
            float startWeight = (1 - m_t) * (1 - m_t);
            float controlWeight = 2 * (1 - m_t) * m_t;

            temp.x = startWeight * m_start.x + controlWeight * (m_pointA.x + m_start.x) + endWeight * (m_pointB.x + m_start.x);
            temp.y = startWeight * m_start.y + controlWeight * (m_pointA.y + m_start.y) + endWeight * (m_pointB.y + m_start.y);

            m_transform.position = temp;

            return run;
        }
    }
}
