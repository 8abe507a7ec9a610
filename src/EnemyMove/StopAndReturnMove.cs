/*
 * Runs a staged timer on top of the base movement. After m_stopTime seconds it zeroes m_moveDir,
 * and after another m_waitTime seconds it sets m_moveDir to m_returnDir. From then on only the
 * base MoveUpdate acts.
 */
using UnityEngine;

namespace EnemyMove
{
    public class StopAndReturnMove : Move
    {
        public float m_stopTime = 2.0f;
        public float m_waitTime = 5.0f;
        public Vector2 m_returnDir = Vector2.zero;
        float m_count = 0.0f;
        int m_seq = 0;
        
        protected override void MoveUpdate(float deltaTime)
        {
            m_count += deltaTime;

            switch (m_seq)
            {
                case 0:
                    if(m_count > m_stopTime)
                    {
                        m_moveDir = Vector2.zero;
                        m_count = 0.0f;
                        m_seq ++;
                    }
                    break;

                case 1:
                    if (m_count > m_waitTime)
                    {
                        m_moveDir = m_returnDir;
                        // Stage 2 matches no case, so the direction stays m_returnDir from here
                        // on.
                        m_seq ++;
                    }
                    break;
            }

            base.MoveUpdate(deltaTime);
        }
    }
}
