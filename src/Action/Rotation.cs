/*
 * Spins the transform about m_axis at m_speed degrees per second. With m_repeat set it spins
 * forever; otherwise it counts time and ends once m_time seconds have passed.
 */
using UnityEngine;
using System;

namespace Action
{
    public class Rotation : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_speed = 10;

        [SerializeField]
        private Vector3 m_axis = new Vector3(0, 0, 1);

        [SerializeField]
        private Transform m_transform = null;

        [SerializeField]
        private float m_time = 1.0f;

        [SerializeField]
        private bool m_repeat = true;

        protected override void Awake()
        {
            base.Awake();
            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
        }

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            // The spin is applied before the time check, so the final frame still turns.
            m_transform.Rotate(m_axis, m_speed * deltaTime);
            if (!m_repeat)
            {
                m_timeCount += deltaTime;
                if (m_timeCount >= m_time)
                {
                    // The counter is cleared here as well as in Reset, so the next run starts from
                    // zero.
                    m_timeCount = 0;
                    return false;
                }
            }
            return true;
        }
    }
}
