/*
 * Waits m_waitTime seconds, then sets the local scale to m_scale in one step and returns false.
 * The counter is cleared so a later run waits again.
 */
using UnityEngine;
using System;

namespace Action
{
    public class SetScale : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_waitTime = 1;

        [SerializeField]
        private Vector3 m_scale = new Vector3(1,1,1);

        [SerializeField]
        private Transform m_transform;

        protected override void Awake()
        {
            base.Awake();
            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
        }

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            m_timeCount += deltaTime;
            // The test is >=, so a wait of 0 applies the scale and ends on the first run.
            if (m_timeCount >= m_waitTime)
            {
                m_timeCount = 0;
                m_transform.localScale = m_scale;
                return false;
            }
            return true;
        }
    }
}
