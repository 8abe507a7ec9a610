/*
 * Grows the local scale by m_scale over m_time seconds, added to the scale read on the first run
 * after Reset and eased by smoothstep. It returns false when done.
 */
using UnityEngine;
using System;

namespace Action
{
    public class ScaleBy : ActionBase
    {
        private bool m_oneTimeAction = true;
        private float m_add;
        private float m_t;
        private Vector3 m_start = new Vector3(0, 0, 0);

        [SerializeField]
        private float m_time = 1.0f;

        [SerializeField]
        private Vector3 m_scale = new Vector3(1, 1, 1);

        [SerializeField]
        private Transform m_transform;

        protected override void Awake()
        {
            base.Awake();
            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
            if (m_time <= 0.0f)
            {
                m_time = 1.0f;
            }
            // An m_time of 0 or less was set to 1 above, so the progress per second stays finite.
            m_add = 1.0f / m_time;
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
                m_start = m_transform.localScale;
            }
            m_t += m_add * deltaTime;
            if (m_t > 1.0f)
            {
                m_t = 1.0f;
                ret = false;
            }
            float t = (m_t * m_t * (3 - 2 * m_t));
            Vector3 scale = m_transform.localScale;
            // The change is added, not multiplied: a start of (2, 2, 1) with m_scale (1, 1, 1)
            // ends at (3, 3, 2), so the default grows z too.
            scale = m_start + m_scale * t;
            m_transform.localScale = scale;
            return ret;
        }
    }
}
