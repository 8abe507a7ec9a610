/*
 * Turns the local rotation by the Euler offset m_rotate over m_time seconds, added to the angles
 * read on the first run after Reset and eased by smoothstep. It returns false on the frame the
 * turn completes.
 */
using UnityEngine;
using System;

namespace Action
{
    public class RotateBy : ActionBase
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
                // Start angles come back in the range 0 to 360 and the offset is added unwrapped,
                // so an m_rotate of (0, 0, 720) gives two full turns.
                m_start = m_transform.localRotation.eulerAngles;
            }
            m_t += m_add * deltaTime;
            if (m_t > 1.0f)
            {
                m_t = 1.0f;
                ret = false;
            }
            float t = (m_t * m_t * (3 - 2 * m_t));
            Vector3 euler = m_start + m_rotate * t;
            m_transform.localRotation = Quaternion.Euler(euler);
            return ret;
        }
    }
}
