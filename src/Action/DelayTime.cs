/*
 * Runs child actions in sequence: each child waits its own delay, then its RunAction is called
 * directly every update until it returns false, and then the next child starts. With m_repeat the
 * sequence loops back to m_repeatPosition after the last child; otherwise it finishes once the
 * list is used up.
 */
using UnityEngine;

namespace Action
{
    public class DelayTime : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private DelayAction[] m_actions;
        [SerializeField]
        private bool m_repeat = false;
        [SerializeField]
        private int m_repeatPosition = 0;
        private int m_seq = 0;

        private bool m_run = true;

        [System.Serializable]
        public class DelayAction
        {
            public ActionBase m_action;
            public float m_delay = 1;
        }

        public override void Reset()
        {
            m_seq = 0;
            m_timeCount = 0;
            m_run = true;

            if (m_actions != null)
            {
                for (int i = 0; i < m_actions.Length; ++i)
                {
                    m_actions[i].m_action.Reset();
                }
            }
        }

        public override bool RunAction(float deltaTime)
        {
            // The index only passes the end without repeat, so this ends the sequence; an empty
            // list finishes on its first step.
            if (m_actions.Length <= m_seq)
            {
                return false;
            }

            if (m_run)
            {
                m_timeCount += deltaTime;

                if (m_timeCount >= m_actions[m_seq].m_delay)
                {
                    m_run = m_actions[m_seq].m_action.RunAction(deltaTime);
                }
            }
            else
            {
                // A finished child is reset before moving on so it can play again when the loop
                // returns to it. The update that notices completion does not step any child.
                m_timeCount = 0;
                m_run = true;
                m_actions[m_seq].m_action.Reset();
                ++m_seq;

                if (m_repeat)
                {
                    if (m_seq >= m_actions.Length)
                    {
                        m_seq = m_repeatPosition;
                    }
                    
                    m_actions[m_seq].m_action.Reset();
                }
            }

            return true;
        }
    }
}
