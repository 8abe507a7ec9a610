/*
 * Moves an object through a list of waypoints, easing toward each one and setting m_moveDir to the
 * sign of each axis step. Each Vector3 holds the target x and y, and its z holds the seconds to
 * spend on that point before advancing. Advancing fires the trigger with the same index. After the
 * last point the object loops back to m_loopOffset, or it stops and, if m_autoDestroy is set,
 * destroys itself.
 */
using UnityEngine;

namespace EnemyMove
{
    public class PointMove : Move
    {
        [SerializeField] Vector3[] m_pointAndTimes;
        [SerializeField] float m_friction = 1.0f;
        [SerializeField] int m_loopOffset;
        [SerializeField] bool m_loop;
        int m_index = 0;
        float m_count;
        [SerializeField] bool m_autoDestroy;
        [SerializeField] Shot.TriggerObject[] m_triggers;

        protected override void MoveUpdate(float deltaTime)
        {
            m_count += deltaTime;
            Vector3 position = m_transform.position;
            m_moveDir.Set(0.0f, 0.0f);
            if (m_pointAndTimes.Length > m_index)
            {
                Vector2 moveValue = new Vector2();
                // Each step is a fraction of the remaining gap, so the object slows near the
                // point. With friction 1 and a 0.016 s frame, a 2-unit gap moves 0.032.
                moveValue.x = (m_pointAndTimes[m_index].x - position.x) * m_friction * deltaTime;
                moveValue.y = (m_pointAndTimes[m_index].y - position.y) * m_friction * deltaTime;

                // A step within ±0.002 counts as no movement on that axis.
                if (moveValue.x > 0.002f)
                {
                    m_moveDir.x = 1;
                }
                else if (moveValue.x < -0.002f)
                {
                    m_moveDir.x = -1;
                }
                else
                {
                    m_moveDir.x = 0;
                }

                if (moveValue.y > 0.002f)
                {
                    m_moveDir.y = 1;
                }
                else if (moveValue.y < -0.002f)
                {
                    m_moveDir.y = -1;
                }
                else
                {
                    m_moveDir.y = 0;
                }

                position.x += moveValue.x;
                position.y += moveValue.y;

                m_transform.position = position;

                if (m_count > m_pointAndTimes[m_index].z)
                {
                    // トリガーイベント（弾発射）
                    if(m_triggers != null && m_triggers.Length > m_index && m_triggers[m_index] != null)
                    {
                        m_triggers[m_index].TriggerStart();
                    }

                    m_index ++;
                    m_count = 0.0f;
                    if (m_index >= m_pointAndTimes.Length)
                    {
                        if (m_loop)
                        {
                            // Without m_loop, m_index stays past the end, so later updates take
                            // the else branch.
                            m_index = m_loopOffset;
                        }
                    }
                }
            }
            else if (m_autoDestroy)
            {
                DestroyEx(gameObject);
            }
        }
    }
}
