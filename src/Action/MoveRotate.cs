/*
 * Orbits a transform in the x–y plane around a center that trails a target transform. Each update
 * the center closes a fraction of its gap to the target, and the angle advances by m_speed radians
 * per second at radius m_rad. With m_repeat false the action finishes after m_time seconds.
 */
using System;
using UnityEngine;

namespace Action
{
    public class MoveRotate : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_speed = 10;
        [SerializeField]
        private float m_rad = 1;
        private float m_rotate = 0;
        private Vector3 m_centerPos;
        [SerializeField]
        private float m_startAngle = 0;
        [SerializeField]
        private float m_inertia = 1;
        [SerializeField]
        private float m_time = 1;
        [SerializeField]
        private bool m_repeat = true;

        [SerializeField]
        private Transform m_transform;
        [SerializeField]
        private Transform m_target;
        [SerializeField]
        private string m_targetTag;
       
        protected override void Awake()
        {
            base.Awake();

            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }

            // A non-empty tag replaces the Inspector target with a GameObject found by that tag,
            // if one exists.
            if (m_targetTag.Length > 0)
            {
                GameObject target = GameObject.FindWithTag(m_targetTag);

                if (target != null)
                {
                    m_target = target.transform;
                }
            }

            m_centerPos = m_target.position;
            // The start angle is in degrees.
            m_rotate = m_startAngle * Mathf.Deg2Rad;
        }

        public override void Reset()
        {
            m_timeCount = 0;
            m_rotate = m_startAngle * Mathf.Deg2Rad;
 
            m_centerPos = m_target.position;
        }

        public override bool RunAction(float deltaTime)
        {
            float inertia = deltaTime * m_inertia;
        
            // E.g. m_inertia 2 at deltaTime 0.1 moves the center 20% of the way toward the target;
            // the center's z stays as captured.
            m_centerPos.x += (m_target.position.x - m_centerPos.x) * inertia;
            m_centerPos.y += (m_target.position.y - m_centerPos.y) * inertia;

            Vector3 temp = m_centerPos;

            m_rotate += m_speed * deltaTime;

            temp.x += Mathf.Cos(m_rotate) * m_rad;
            temp.y += Mathf.Sin(m_rotate) * m_rad;

            if (m_repeat == false)
            {
                m_timeCount += deltaTime;

                if (m_timeCount >= m_time)
                {
                    m_timeCount = 0;
                    return false;
                }
            }

            // On the update that reaches the time limit, the method returns before this write, so
            // that update's position is not applied.
            m_transform.position = temp;

            return true;
        }
    }
}
