/*
 * Eases a SpriteRenderer's alpha down to 0 over m_time seconds with the same smoothstep curve as
 * FadeIn, starting from its alpha at the first step after Reset. Colour channels are untouched.
 */
using UnityEngine;

namespace Action
{
    public class FadeOut : ActionBase
    {
        private float m_add = 0;
        private float m_t = 0;
        private float m_startAlpha = 0;
        [SerializeField]
        private SpriteRenderer m_target;
        [SerializeField]
        private float m_time = 1;
        private bool m_oneTimeAction = true;

        protected override void Awake()
        {
            base.Awake();

            if (m_time <= 0)
            {
                m_time = 1;
            }

            // Rate of t per second; e.g. m_time 0.5 gives 2. Non-positive times are replaced by 1
            // so the division is always defined.
            m_add = 1.0f / m_time;

            if (m_target == null)
            {
                m_target = GetComponent<SpriteRenderer>();
            }
        }

        public override void Reset()
        {
            m_oneTimeAction = true;
            m_t = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            bool run = true;

            if (m_oneTimeAction)
            {
                m_oneTimeAction = false;
                m_startAlpha = m_target.color.a;
            }

            m_t += m_add * deltaTime;

            if (m_t > 1)
            {
                m_t = 1;
                run = false;
            }

            float w = m_t * m_t * (3.0f - 2.0f * m_t);
            Color temp = m_target.color;
            // Blends toward 0; e.g. a starting alpha of 0.8 at t = 0.5 (w = 0.5) gives 0.4.
            temp.a = m_startAlpha * (1.0f - w) + 0 * w;
            m_target.color = temp;

            return run;
        }
    }
}
