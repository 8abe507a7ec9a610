/*
 * Places this object on a circle of radius m_rad around m_target on each run, advancing the angle
 * m_count by m_speed radians per second. It never ends on its own.
 */
using UnityEngine;
using System;

namespace Action
{
    public class RotateMove : ActionBase
    {
        [SerializeField]
        private float m_rad = 1.0f;

        [SerializeField]
        private float m_speed = 1.0f;

        [SerializeField]
        private float m_count = 0;

        [SerializeField]
        private Transform m_target;

        public override bool RunAction(float deltaTime)
        {
            m_count += m_speed * deltaTime;
            Vector3 position = m_target.position;
            position.x += Mathf.Cos(m_count) * m_rad;
            position.y += Mathf.Sin(m_count) * m_rad;
            transform.position = position;
            return true;
        }
    }
}
