/*
 * Eases the transform from its position at the first run after Reset to the fixed world position
 * m_position over m_time seconds, returning false on the frame it arrives.
 */
using UnityEngine;
using System;

namespace Action
{
    public class MoveTo : ActionBase
    {
        private bool m_oneTimeAction = true;
        private float m_add;
        private float m_t;
        private Vector3 m_start;

        [SerializeField]
        private float m_time = 1.0f;

        [SerializeField]
        private Vector3 m_position;

        [SerializeField]
        private Transform m_transform;

        protected override void Awake()
        {
            base.Awake();
            if (m_time <= 0.0f)
            {
                m_time = 1.0f;
            }
            // A non-positive time was replaced by 1 above, so this division is defined; an m_time
            // of 2 gives 0.5 progress per second.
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
            bool ret = true;
            if (m_oneTimeAction)
            {
                m_oneTimeAction = false;
                m_start = m_transform.position;
            }
            m_t += m_add * deltaTime;
            if (m_t > 1.0f)
            {
                m_t = 1.0f;
                ret = false;
            }
            // This is smoothstep, which eases in and out: m_t 0.25 gives t 0.15625, and m_t 0.5
            // gives 0.5.
            float t = (m_t * m_t * (3 - 2 * m_t));
            Vector3 position = m_transform.position;
            position = m_start * (1.0f - t) + m_position * t;
            m_transform.position = position;
            return ret;
        }
    }
}
