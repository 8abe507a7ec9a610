/*
 * Blends the sprite colour from the value read on the first run after Reset to m_color over m_time
 * seconds. The blend is eased by smoothstep, and the method returns false on the frame it arrives.
 */
using UnityEngine;
using System;

namespace Action
{
    public class TintTo : ActionBase
    {
        private bool m_oneTimeAction = true;
        private float m_add;
        private float m_t;
        private Color m_startColor;

        [SerializeField]
        private float m_time = 1.0f;

        [SerializeField]
        private Color m_color= Color.white;

        [SerializeField]
        private SpriteRenderer m_target;

        protected override void Awake()
        {
            base.Awake();
            if (m_time <= 0.0f)
            {
                m_time = 1.0f;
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
            bool ret = true;
            if (m_oneTimeAction)
            {
                m_oneTimeAction = false;
                // The start is captured once per run, so later frames blend from a fixed start
                // rather than from the colour just written.
                m_startColor = m_target.color;
            }
            m_t += m_add * deltaTime;
            if (m_t > 1.0f)
            {
                m_t = 1.0f;
                ret = false;
            }
            float t = (m_t * m_t * (3 - 2 * m_t));
            Color color = m_target.color;
            // Each channel is blended separately: alpha going from 1 to 0 at m_t 0.25 gives t
            // 0.15625 and an alpha of about 0.84.
            color = m_startColor * (1.0f - t) + m_color * t;
            m_target.color = color;
            return ret;
        }
    }
}
