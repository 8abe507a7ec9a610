/*
 * Runs a single child action endlessly and resets it whenever it reports done. It never returns
 * false itself, so a sequence holding it never moves past it.
 */
using UnityEngine;
using System;

namespace Action
{
    public class RepeatForever : ActionBase
    {
        [SerializeField]
        private ActionBase m_action=null;

        public override void Reset()
        {
            m_action.Reset();
        }

        public override bool RunAction(float deltaTime)
        {
            bool ret = m_action.RunAction(deltaTime);
            if (!ret)
            {
                m_action.Reset();
            }
            return true;
        }
    }
}
