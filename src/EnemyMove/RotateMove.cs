/*
 * Places the object on a circle of radius m_rad around m_target each frame. m_count is the angle
 * in radians and grows by m_speed per second.
 */
using UnityEngine;

namespace EnemyMove
{
    // 物体を円運動させる
    public class RotateMove : Move
    {
        [SerializeField] Transform m_target;
        [SerializeField] float m_rad = 1.0f;
        [SerializeField] float m_count = 0.0f;

        protected override void MoveUpdate(float deltaTime)
        {
            m_count += m_speed * deltaTime;

            Vector3 pos = m_target.position;

            pos.x += Mathf.Cos(m_count) * m_rad;
            pos.y += Mathf.Sin(m_count) * m_rad;

            m_transform.position = pos;
        }
    }
}
