/*
 * After m_waitTime seconds of run time, instantiates m_prefab once at a random offset from this
 * object's position and finishes. The offset on each axis is drawn between minus and plus the
 * matching m_range component.
 */
using System;
using UnityEngine;

namespace Action
{
    public class CreateRandomPosition : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_waitTime = 1;
        [SerializeField]
        private Vector3 m_range;
        private MyRandom m_random;
        [SerializeField]
        private int m_seed;
        [SerializeField]
        private GameObject m_prefab;

        protected override void Awake()
        {
            base.Awake();

            m_random = new MyRandom(m_seed);
        }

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

                Vector3 tempPos = Vector3.zero;

                tempPos.x = m_random.GetFloat(-m_range.x, m_range.x);
                tempPos.y = m_random.GetFloat(-m_range.y, m_range.y);
                tempPos.z = m_random.GetFloat(-m_range.z, m_range.z);

                // Rotation is identity and the copy is not parented, so it stays where it spawned
                // when this object later moves.
                Instantiate(m_prefab, transform.position + tempPos, Quaternion.identity);

                return false;
            }

            return true;
        }
    }
}
