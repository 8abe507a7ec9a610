/*
 * Waits m_waitTime seconds, one by default, then snaps the world position to m_position in one
 * step and returns false.
 */
using UnityEngine;
using System;

namespace Action
{
    public class SetPosition : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_waitTime = 1.0f;

        [SerializeField]
        private Vector3 m_position = new Vector3(1, 1, 1);

        [SerializeField]
        private Transform m_transform;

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
            // Time adds up across runs until it reaches the threshold; with frames of 0.3 seconds,
            // the total passes 1.0 on the fourth run.
            m_timeCount += deltaTime;
            if (m_timeCount >= m_waitTime)
            {
                m_timeCount = 0;
                m_transform.position = m_position;
                return false;
            }
            return true;
        }
    }
}
