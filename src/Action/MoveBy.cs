/*
 * Moves a transform by the offset m_position over m_time seconds with smoothstep easing, starting
 * from its position at the first step after Reset. All three axes are written.
 */
using UnityEngine;

namespace Action
{
    public class MoveBy : ActionBase
    {
        private float m_add = 0;
        private float m_t = 0;
        private Vector3 m_start;
        [SerializeField]
        private Vector3 m_position;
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
                m_transform = GetComponent<Transform>();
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

            float w = m_t * m_t * (3.0f - 2.0f * m_t);
            Vector3 temp = m_transform.position;

            // The position is recomputed from the captured start each step instead of being added
            // to. It therefore lands exactly on start plus m_position once t is clamped to 1; at t
            // = 0.5 it is halfway.
            temp = m_start + m_position * w;
            m_transform.position = temp;

            return run;
        } 
    }
}
