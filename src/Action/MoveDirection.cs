/*
 * Moves a transform through a list of direction segments, each applied at m_speed units per second
 * for its m_delay seconds before the index advances. At the end of the list it either restarts
 * from m_repeatOffset or finishes.
 */
using UnityEngine;

namespace Action
{
    public class MoveDirection : ActionBase
    {
        private int m_index = 0;
        private float m_timeCount = 0;
        [SerializeField]
        private Direction[] m_directions;
        [SerializeField]
        private int m_repeatOffset = 0;

        [SerializeField]
        private float m_speed = 1;
        [SerializeField]
        private bool m_repeat = true;
        [SerializeField]
        private Transform m_transform;

        [System.Serializable]
        public class Direction
        {
            public Vector3 m_direction;
            public float m_delay;
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
        }

        public override void Reset()
        {
            // Reset starts from m_repeatOffset, while a fresh instance starts from index 0.
            m_index = m_repeatOffset;
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            if (m_index < m_directions.Length)
            {
                float distance = m_speed * deltaTime;
                Vector3 temp = m_transform.position;

                temp.x += distance * m_directions[m_index].m_direction.x;
                temp.y += distance * m_directions[m_index].m_direction.y;
                temp.z += distance * m_directions[m_index].m_direction.z;
                m_transform.position = temp;

                m_timeCount += deltaTime;

                // A segment can run past its delay by up to one update. E.g. delay 1 with steps of
                // 0.3 moves four steps (1.2 s) on that segment.
                if (m_timeCount >= m_directions[m_index].m_delay)
                {
                    m_timeCount = 0;
                    ++m_index;
                }
            }
            else if (m_repeat)
            {
                    // Wrapping uses one update that moves nothing.
                    m_index = m_repeatOffset;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
