/*
 * After m_waitTime seconds, moves the transform under m_parent and returns false.
 * m_worldPositionStays chooses whether the world position is kept or the local values are kept
 * relative to the new parent.
 */
using UnityEngine;
using System;

namespace Action
{
    public class SetParent : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_waitTime = 0;

        [SerializeField]
        private bool m_worldPositionStays;

        [SerializeField]
        private Transform m_parent;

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
            m_timeCount += deltaTime;
            if (m_timeCount >= m_waitTime)
            {
                // The count is cleared here so the action can run again even without a Reset.
                m_timeCount = 0;
                m_transform.SetParent(m_parent, m_worldPositionStays);
                return false;
            }
            return true;
        }
    }
}
