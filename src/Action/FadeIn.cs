/*
 * Eases a SpriteRenderer's alpha up to 1 over m_time seconds, starting from its alpha at the first
 * step after Reset. Colour channels are left unchanged, and the renderer defaults to one on this
 * GameObject.
 */
using UnityEngine;

namespace Action
{
    public class FadeIn : ActionBase
    {
        private float m_add = 0;
        private float m_t = 0;
        private float m_startAlpha = 0;
        [SerializeField]
        private float m_time = 1;
        [SerializeField]
        private SpriteRenderer m_target;
        private bool m_oneTimeAction = true;

        protected override void Awake()
        {
            base.Awake();

            if (m_time <= 0)
            {
                m_time = 1;
            }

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
                // Capturing the alpha on the first step makes the fade start from the sprite's
                // alpha when the action begins, not when the component was created.
                m_startAlpha = m_target.color.a;
            }

            m_t += m_add * deltaTime;

            if (m_t > 1)
            {
                m_t = 1;
                run = false;
            }

            // Smoothstep easing, 3t² − 2t³, which is slow at both ends; e.g. t = 0.5 gives w = 0.5
            // and t = 0.25 gives w ≈ 0.156.
            float w = m_t * m_t * (3.0f - 2.0f * m_t);
            Color temp = m_target.color;
            temp.a = m_startAlpha * (1.0f - w) + 1.0f * w;
            m_target.color = temp;

            return run;
        }
    }
}
