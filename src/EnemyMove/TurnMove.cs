/*
 * Keeps the base movement for m_turnTime seconds. After an optional stop of m_wait seconds, it
 * steers m_moveDir toward m_turnDir on each axis at m_turnSpeed units per second and passes the
 * result to the base MoveUpdate.
 */
using UnityEngine;

namespace EnemyMove
{
    // 徐々に方向転換する
    // m_turnTime分経つと方向転換を開始する
    // m_waitが0.0fより大きい場合、m_turnTime分待ってから
    // m_waitだけ待って徐々に方向転換する
    public class TurnMove : Move
    {
        public float m_turnTime = 5.0f;
        public float m_wait;
        public float m_turnSpeed = 10.0f;
        public Vector2 m_turnDir = new Vector2(1.0f, 0.0f);

        float m_count = 0.0f;
        int m_seq = 0;

        protected override void MoveUpdate(float deltaTime)
        {
            m_count += deltaTime;

            switch (m_seq)
            {
                case 0:
                    if(m_count >= m_turnTime)
                    {
                        if(m_wait > 0.0f)
                        {
                            // With no wait the old direction is kept, so the turn blends from the
                            // current heading instead of from a stop.
                            m_moveDir = Vector2.zero;
                        }
                        m_count = 0.0f;
                        m_seq ++;
                    }
                    break;

                case 1:
                    if (m_count >= m_wait)
                    {   // X方向の移動
                        if(m_moveDir.x < m_turnDir.x)
                        {   // マイナスからプラス
                            // Steps have a fixed size, so each axis settles within one step of
                            // m_turnDir rather than exactly on it. At speed 10 and a 0.016 s
                            // frame, one step is 0.16.
                            m_moveDir.x += m_turnSpeed * deltaTime;
                        }
                        else if( m_moveDir.x > m_turnDir.x)
                        {   // プラスからマイナス
                            m_moveDir.x -= m_turnSpeed * deltaTime;
                        }

                        // Y方向の移動
                        if (m_moveDir.y < m_turnDir.y)
                        {   // マイナスからプラス
                            m_moveDir.y += m_turnSpeed * deltaTime;
                        }
                        else if (m_moveDir.y > m_turnDir.y)
                        {   // プラスからマイナス
                            m_moveDir.y -= m_turnSpeed * deltaTime;
                        }
                    }
                    break;
            }

            base.MoveUpdate(deltaTime);
        }
    }
}
