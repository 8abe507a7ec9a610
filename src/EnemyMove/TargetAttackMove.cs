/*
 * Repeats an attack cycle against the object tagged Player, which is found once in Awake. Each
 * cycle aims at the player's current x at m_startHeight and eases there for m_startWait seconds.
 * It then keeps that x, retargets to m_endHeight and eases toward it for m_endWait seconds, firing
 * m_trigger once after m_triggerTime seconds of that leg. The cycle then starts over. TargetMove
 * only computes the next position and m_moveDir, and MoveUpdate writes that position back.
 */
using UnityEngine;

namespace EnemyMove
{
    public class TargetAttackMove : Move
    {
        Transform m_targetTrans;
        Vector3 m_targetPos;
        [SerializeField] float m_startHeight;
        [SerializeField] float m_startWait = 5.0f;
        [SerializeField] float m_endWait = 5.0f;
        [SerializeField] float m_triggerTime = 1.0f;
        [SerializeField] float m_endHeight = -1.0f;
        [SerializeField] float m_friction = 4.0f;

        float m_count = 0.0f;
        float m_shotCount = 0.0f;
        int m_seq = 0;
        public Shot.TriggerObject m_trigger;
        bool m_shotFlag = true;
        
        protected override void Awake()
        {
            base.Awake();
            GameObject player = GameObject.FindWithTag("Player");
            if(player != null)
            {
                m_targetTrans = player.transform;
            }
        }

        Vector3 TargetMove(Vector3 targetPos)
        {
            Vector3 position = m_transform.position;

            Vector2 moveValue = new Vector2();
            // Each frame covers m_friction times the frame time of the remaining gap. With
            // friction 4 and a 0.016 s frame, that is 6.4% of the gap. Steps within ±0.001 leave
            // m_moveDir at 0 on that axis.
            moveValue.x = (m_targetPos.x - position.x) * m_friction * Time.deltaTime;
            moveValue.y = (m_targetPos.y - position.y) * m_friction * Time.deltaTime;

            if (moveValue.x > 0.001f)
            {
                m_moveDir.x = 1;
            }
            else if (moveValue.x < -0.001f)
            {
                m_moveDir.x = -1;
            }
            else
            {
                m_moveDir.x = 0;
            }

            if (moveValue.y > 0.001f)
            {
                m_moveDir.y = 1;
            }
            else if (moveValue.y < -0.001f)
            {
                m_moveDir.y = -1;
            }
            else
            {
                m_moveDir.y = 0;
            }

            position.x += moveValue.x;
            position.y += moveValue.y;

            return position;
        }

        protected override void MoveUpdate(float deltaTime)
        {
            m_count += deltaTime;
            Vector3 position = m_transform.position;
            // m_moveDir is cleared every frame, so it stays zero in stage 0 and on the frame that
            // stage 1 ends.
            m_moveDir.Set(0.0f, 0.0f);

            switch(m_seq)
            {
                case 0:
                    // Stage 0 only resets the timers and picks the target, so the object does not
                    // move on this frame.
                    m_count = 0.0f;
                    m_shotCount = 0.0f;
                    m_seq = 1;
                    m_shotFlag = true;
                    // The player's x is sampled once per cycle, so the target does not follow the
                    // player while the cycle runs.
                    m_targetPos = m_targetTrans.position;
                    m_targetPos.y = m_startHeight;
                    break;

                case 1:
                    if(m_count > m_startWait )
                    {
                        m_count = 0.0f;
                        m_seq ++;

                        m_targetPos.y = m_endHeight;
                    }
                    else
                    {
                        position = TargetMove(m_targetPos);
                    }
                    break;

                case 2:
                    position = TargetMove(m_targetPos);
                    m_shotCount += deltaTime;
                    // m_shotFlag limits the trigger to one shot per cycle, and stage 0 sets it
                    // back.
                    if (m_shotFlag && m_shotCount > m_triggerTime)
                    {
                        m_shotFlag = false;
                        if(m_trigger != null)
                        {
                            m_trigger.TriggerStart();
                        }
                    }
                    if (m_count > m_endWait)
                    {
                        m_count = 0.0f;
                        m_seq = 0;
                    }
                    break;
            }

            m_transform.position = position;
        }
    }
}
