/*
 * Waits m_waitTime seconds of run time, then sets the target GameObject active or inactive and
 * finishes; the target defaults to this component's own GameObject.
 */
using UnityEngine;

namespace Action
{
    public class Active : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private GameObject m_targetObject;
        [SerializeField]
        private bool m_active = true;
        [SerializeField]
        private float m_waitTime = 1;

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
                // If this deactivates its own GameObject, the manager skips the object from then
                // on, so its removal is not queued until the object is active again.
                m_targetObject.SetActive(m_active);
                return false;
            }

            return true;
        }
    }
}
