/*
 * After m_waitTime seconds of run time, invokes the UnityEvent set in the Inspector once and
 * finishes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Action
{
    public class Call : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_waitTime = 1;
        [SerializeField]
        private UnityEvent m_target;

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            // Time only builds up on updates where the manager steps this action, so time spent
            // inactive in the hierarchy does not count.
            m_timeCount += deltaTime;

            if (m_timeCount >= m_waitTime)
            {
                m_timeCount = 0;

                m_target.Invoke();
                return false;
            }

            return true;
        }
    }
}
