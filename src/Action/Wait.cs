/*
 * Holds for m_waitTime seconds of summed deltaTime, then returns false and clears its counter, so
 * it can run again without a Reset.
 */
using UnityEngine;
using System;

namespace Action
{
    public class Wait : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_waitTime = 1.0f;

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            m_timeCount += deltaTime;
            if ( m_timeCount >= m_waitTime )
            {
                m_timeCount = 0;
                return false;
            }
            return true;
        }
    }
}
