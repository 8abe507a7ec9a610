/*
 * After m_waitTime seconds of run time, instantiates m_prefab once with no rotation and finishes,
 * optionally parenting the copy under this transform.
 */
using System;
using UnityEngine;

namespace Action
{
    public class Create : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_waitTime = 1;
        [SerializeField]
        private bool m_child;
        [SerializeField]
        private GameObject m_prefab;
        [SerializeField]
        private bool m_nowPosition;
        [SerializeField]
        private Vector3 m_position;

        public override void Reset()
        {
            m_timeCount = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            m_timeCount += deltaTime;

            if (m_timeCount >= m_waitTime)
            {
                m_timeCount = 0;

                GameObject instance;

                // With m_nowPosition set, m_position is an offset from this object's current
                // position, e.g. (0, 1, 0) spawns one unit above it; otherwise it is an absolute
                // world position.
                if (m_nowPosition)
                {
                    instance = Instantiate(m_prefab, transform.position + m_position, Quaternion.identity) as GameObject;
                }
                else
                {
                    instance = Instantiate(m_prefab, m_position, Quaternion.identity) as GameObject;
                }

                if (m_child)
                {
                    // Passing true keeps the copy's world position unchanged when it becomes a
                    // child.
                    instance.transform.SetParent(transform, true);
                }

                return false;
            }

            return true;
        }
    }
}
