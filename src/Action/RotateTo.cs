/*
 * Turns the local rotation from the angles read on the first run after Reset to the absolute Euler
 * angles m_rotate over m_time seconds. The turn is eased by smoothstep, and the method returns
 * false on the frame it arrives.
 */
using UnityEngine;
using System;

namespace Action
{
    public class RotateTo : ActionBase
    {
        private bool m_oneTimeAction = true;
        private float m_add;
        private float m_t;
        private Vector3 m_start;

        [SerializeField]
        private float m_time = 1.0f;

        [SerializeField]
        private Vector3 m_rotate;

        [SerializeField]
        private Transform m_transform;

        protected override void Awake()
        {
            base.Awake();
            if (m_time <= 0.0f)
            {
                m_time = 1.0f;
            }
            // m_add is the share of the turn done per second, for example 0.25 for a 4-second
            // turn.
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
                m_start = m_transform.localRotation.eulerAngles;
            }
            m_t += m_add * deltaTime;
            if (m_t > 1.0f)
            {
                m_t = 1.0f;
                ret = false;
            }
            // Because m_t is clamped to 1 first, t ends exactly at 1 and the last frame lands on
            // m_rotate.
            float t = (m_t * m_t * (3 - 2 * m_t));
            // Each angle is blended on its own the short way round, so 350 to 10 turns through 0.
            Vector3 euler = new Vector3(Mathf.LerpAngle(m_start.x, m_rotate.x, t), Mathf.LerpAngle(m_start.y, m_rotate.y, t), Mathf.LerpAngle(m_start.z, m_rotate.z, t));
            m_transform.localRotation = Quaternion.Euler(euler);
            return ret;
        }
    }
}
