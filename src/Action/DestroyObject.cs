/*
 * After m_waitTime seconds of run time, destroys the target GameObject once and finishes; the
 * target defaults to this component's own GameObject.
 */
using System;
using UnityEngine;

namespace Action
{
    public class DestroyObject : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_waitTime = 1;
        [SerializeField]
        private GameObject m_targetObject;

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

                // When the target is this object, its OnDestroy then queues this action's removal
                // from the manager.
                Destroy(m_targetObject);
                return false;
            }

            return true;
        }
    }
}
