using UnityEngine;
using System;

namespace Action
{
    /// <summary>
    /// Runs all child actions side by side each frame and ends once every one has returned false.
    /// m_runFlags records which children are still running; Reset rebuilds it with every flag true
    /// and resets each child.
    /// </summary>
    public class Spawn : ActionBase
    {
        private bool[] m_runFlags = null;

        [SerializeField]
        private ActionBase[] m_actions = null;

        protected override void Awake()
        {
            base.Awake();
            Reset();
        }

        public override void Reset()
        {
            m_runFlags = new bool[m_actions.Length];
            for (int i = 0; i < m_runFlags.Length; i++)
            {
                m_runFlags[i] = true;
                m_actions[i].Reset();
            }
        }

        public override bool RunAction(float deltaTime)
        {
            int endCount = 0;
            for (int i = 0; i < m_actions.Length; i++)
            {
                if (m_runFlags[i])
                {
                    m_runFlags[i] = m_actions[i].RunAction(deltaTime);
                }
                else
                {
                    // A finished child is counted on the run after it ends, so the spawn itself
                    // ends one run after its last child.
                    endCount++;
                }
            }
            if (endCount >= m_runFlags.Length)
            {
                return false;
            }
            return true;
        }
    }
}
