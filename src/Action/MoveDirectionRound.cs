/*
 * Steers a transform through a list of target directions. Each update, the current x and y
 * direction components move toward the current entry's at m_dirAdd per second and are clamped to
 * [-1, 1]. The transform then moves along the result at m_speed. Each entry lasts its m_delay
 * seconds, and after the last one the index loops to m_repeatOffset or the action finishes.
 */
using UnityEngine;

namespace Action
{
    public class MoveDirectionRound : ActionBase
    {
        private float m_timeCount = 0;

        private int m_index = 0;
        [SerializeField]
        private Direction[] m_directions;
        [SerializeField]
        private int m_repeatOffset = 0;
        [SerializeField]
        private bool m_repeat = false;

        [SerializeField]
        private float m_speed = 1;
        [SerializeField]
        private float m_dirAdd = 1.0f;
        /// <summary>
        /// Starting direction from the Inspector, restored by Reset so each rerun begins heading
        /// the same way.
        /// </summary>
        private Vector3 m_moveDirBackup;
        [SerializeField]
        private Vector3 m_moveDir = new Vector3(0, 0, 0);
        [SerializeField]
        private Transform m_transform;

        [System.Serializable]
        public class Direction
        {
            public Vector3 m_direction;
            public float m_delay = 1;
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }

            m_moveDirBackup = m_moveDir;
        }

        public override void Reset()
        {
            m_index = m_repeatOffset;
            m_timeCount = 0;
            m_moveDir = m_moveDirBackup;
        }

        public override bool RunAction(float deltaTime)
        {
            m_timeCount += deltaTime;

            float add = m_dirAdd * deltaTime;

            // A component moves by the whole increment, so it can pass the target and come back on
            // the next update. E.g. at 0.3 heading toward 0.5 with steps of 0.3, it goes to 0.6
            // and then back to 0.3.
            if (m_moveDir.x < m_directions[m_index].m_direction.x)
            {
                m_moveDir.x += add;
            }
            else if (m_moveDir.x > m_directions[m_index].m_direction.x)
            {
                m_moveDir.x -= add;
            }

            m_moveDir.x = Mathf.Clamp(m_moveDir.x, -1.0f, +1.0f);

            if (m_moveDir.y < m_directions[m_index].m_direction.y)
            {
                m_moveDir.y += add;
            }
            else if (m_moveDir.y > m_directions[m_index].m_direction.y)
            {
                m_moveDir.y -= add;
            }

            m_moveDir.y = Mathf.Clamp(m_moveDir.y, -1.0f, +1.0f);
    
            Vector3 temp = m_transform.position;
            float speed = m_speed * deltaTime;
            temp.x += m_moveDir.x * speed;
            temp.y += m_moveDir.y * speed;
            // z is never steered, so it keeps its starting value.
            temp.z += m_moveDir.z * speed;
            m_transform.position = temp;

            if (m_timeCount >= m_directions[m_index].m_delay)
            {
                ++m_index;

                m_timeCount = 0;

                if (m_index >= m_directions.Length)
                {
                    if (m_repeat)
                    {
                        m_index = m_repeatOffset;
                    }
                    else
                    {
                        // The index stays on the last valid entry, so the array is never read past
                        // its end.
                        m_index = m_directions.Length - 1;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
