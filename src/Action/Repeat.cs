/*
 * m_repeatCount counts how many times the child has finished. Reset clears it and resets the
 * child, and each finish short of m_count resets the child for a fresh pass.
 */
using UnityEngine;
using System;

namespace Action
{
    /// <summary>
    /// Runs the child action again each time it ends, until it has run m_count times.
    /// </summary>
    public class Repeat : ActionBase
    {
        private int m_repeatCount = 0;

        [SerializeField]
        private int m_count= 1;

        [SerializeField]
        private ActionBase m_action = null;


        public override void Reset()
        {
            m_action.Reset();
            m_repeatCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            bool ret = m_action.RunAction(deltaTime);
            if (!ret)
            {
                m_repeatCount++;
                // With m_count 3 the third finish returns false; an m_count of 0 or 1 ends after
                // one pass.
                if (m_repeatCount < m_count)
                {
                    m_action.Reset();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
