/*
 * Runs the child actions one at a time, moving to the next when the current one returns false.
 * Without m_repeat it returns false once past the last child. With m_repeat it wraps to
 * m_repeatPosition and resets the child it moves to, so it never ends.
 */
using UnityEngine;
using System;

namespace Action
{
    public class Sequence : ActionBase
    {
        private int m_seq = 0;

        [SerializeField]
        private ActionBase[] m_actions = null;

        [SerializeField]
        private bool m_repeat = false;

        [SerializeField]
        private int m_repeatPosition = 0;

        public override void Reset()
        {
            m_seq = 0;
            if (m_actions != null)
            {
                for (int i = 0; i < m_actions.Length; i++)
                {
                    m_actions[i].Reset();
                }
            }
        }

        public override bool RunAction(float deltaTime)
        {
            if (m_actions.Length <= m_seq)
            {
                return false;
            }

            bool ret = m_actions[m_seq].RunAction(deltaTime);
            // The run on which a child finishes still returns true, so the end of the sequence is
            // only reported on the following call.
            if (!ret)
            {
                m_seq++;
                if (m_repeat)
                {
                    if (m_seq >= m_actions.Length)
                    {
                        m_seq = m_repeatPosition;
                    }
                    m_actions[m_seq].Reset();
                }
            }
            return true;
        }
    }
}
