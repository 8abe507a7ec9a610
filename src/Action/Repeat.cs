using UnityEngine;
using System;

namespace Action
{
    /// <summary>
    /// Runs the child action again each time it ends, until the count of restarts reaches m_count.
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
                // With m_count 1 the child runs twice, because the count is checked before it is
                // raised.
                if (m_repeatCount < m_count)
                {
                    m_repeatCount++;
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
