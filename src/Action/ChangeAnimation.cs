/*
 * After m_delay seconds of run time, sets every Animator bool parameter listed in m_state to its
 * configured value in one step, then finishes. The Animator defaults to one on this GameObject.
 */
using UnityEngine;

namespace Action
{
    public class ChangeAnimation : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_delay = 1;
        [SerializeField]
        private Animator m_animator;
        [SerializeField]
        private State[] m_state;

        /// <summary>
        /// One Animator bool parameter name and the value to give it.
        /// </summary>
        [System.Serializable]
        public class State
        {
            public string m_animationName;
            public bool m_flag;
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
        }

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            m_timeCount += deltaTime;

            if (m_timeCount >= m_delay)
            {
                m_timeCount = 0;

                // Entries are applied in array order, so if a name appears twice the later value
                // wins.
                foreach(State state in m_state)
                {
                    m_animator.SetBool(state.m_animationName, state.m_flag);
                }
                return false;
            }

            return true;
        }
    }
}
