/*
 * After m_waitTime seconds of run time, sends the named message to the target GameObject once and
 * finishes; the target defaults to this component's own GameObject.
 */
using System;
using UnityEngine;

namespace Action
{
    public class CallFunction : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private GameObject m_targetObject;
        [SerializeField]
        private float m_waitTime = 1;
        [SerializeField]
        private string m_functionName = "Func";

        protected override void Awake()
        {
            base.Awake();

            if (m_targetObject == null)
            {
                m_targetObject = gameObject;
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
                m_timeCount = 0;

                // SendMessage calls a method with this name on each MonoBehaviour of the target
                // and, with default options, logs an error if none has one; the default name is
                // Func.
                m_targetObject.SendMessage(m_functionName);
                return false;
            }

            return true;
        }
    }
}
