/*
 * Counts elapsed time in m_timeCount from Reset. Once the count reaches m_waitTime, the world
 * rotation is set in a single step rather than eased.
 */
using UnityEngine;
using System;

namespace Action
{
    /// <summary>
    /// After m_waitTime has passed, sets the world rotation once and ends.
    /// </summary>
    public class SetAngle : ActionBase
    {
        private float m_timeCount = 0;

        [SerializeField]
        private float m_waitTime = 0;

        [SerializeField]
        private Vector3 m_euler = new Vector3(0, 0, 0);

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
            // With the default wait of 0, the rotation is set and the action ends on its first
            // run; the counter is cleared so a later run waits again.
            if (m_timeCount >= m_waitTime)
            {
                m_timeCount = 0;
                m_transform.rotation = Quaternion.Euler(m_euler);
                return false;
            }
            return true;
        }
    }
}
