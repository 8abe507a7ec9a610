/*
 * Moves the transform in a straight line toward where a target stood on the first run after Reset,
 * at m_speed units per second. It ends once it hits a box of plus or minus m_range around the
 * world origin. Awake resolves the transform and, when m_targetTag is set and matches an object,
 * takes that object as the target.
 */
using UnityEngine;
using System;

namespace Action
{
    public class MoveTarget : ActionBase
    {
        private bool m_oneTime = true;

        private float m_angle;
        private float m_sin;
        private float m_cos;

        [SerializeField]
        private bool m_rotate;

        [SerializeField]
        private Vector2 m_range = new Vector2(5.0f, 5.0f);

        [SerializeField]
        private float m_speed = 1.0f;

        [SerializeField]
        private float m_angleOffset = 270.0f;

        [SerializeField]
        private Transform m_transform;

        [SerializeField]
        private Transform m_targetTrans;

        [SerializeField]
        private string m_targetTag = string.Empty;

        protected override void Awake()
        {
            base.Awake();
            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
            if (0 < m_targetTag.Length)
            {
                GameObject target = GameObject.FindWithTag(m_targetTag);
                if (target != null)
                {
                    m_targetTrans = target.GetComponent<Transform>();
                }
            }
            Reset();
        }

        public override void Reset()
        {
            m_oneTime = true;
        }

        public override bool RunAction(float deltaTime)
        {
            bool ret = true;
            if (m_oneTime)
            {
                m_oneTime = false;
                float tx = m_targetTrans.position.x - m_transform.position.x;
                float ty = m_targetTrans.position.y - m_transform.position.y;
                // The heading is fixed here for the whole run: a target 3 right and 3 up gives
                // pi/4, so each axis moves about 0.707 * m_speed per second.
                m_angle = Mathf.Atan2(ty, tx);
                m_cos = Mathf.Cos(m_angle);
                m_sin = Mathf.Sin(m_angle);
                if (m_rotate)
                {
                    // With the default offset of 270, a heading of 0 (toward +x) gives a z
                    // rotation of 270 degrees.
                    m_transform.rotation = Quaternion.Euler(0, 0, m_angle * Mathf.Rad2Deg + m_angleOffset);
                }
            }
            Vector3 position = m_transform.position;
            position.x += m_cos * m_speed * deltaTime;
            position.y += m_sin * m_speed * deltaTime;
            // Each axis is clamped on its own, and touching any edge returns false, which ends the
            // action.
            if (position.x > m_range.x)
            {
                ret = false;
                position.x = m_range.x;
            }
            else if (position.x < -m_range.x)
            {
                ret = false;
                position.x = -m_range.x;
            }

            if (position.y > m_range.y)
            {
                ret = false;
                position.y = m_range.y;
            }
            else if (position.y < -m_range.y)
            {
                ret = false;
                position.y = -m_range.y;
            }
            m_transform.position = position;
            return ret;
        }
    }
}
