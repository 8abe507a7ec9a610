/*
 * Moves a transform each update by m_speed units per second along m_dir. m_dir is not normalised,
 * so its length scales the speed. With m_repeart false it finishes after m_time seconds; otherwise
 * it runs until removed.
 */
using System;
using UnityEngine;

namespace Action
{
    public class Move : ActionBase
    {
        private float m_timeCount = 0;
        [SerializeField]
        private float m_speed = 1;

        [SerializeField]
        private Vector3 m_dir = new Vector3(0, 0, 0);
        [SerializeField]
        private Transform m_transform;
        [SerializeField]
        private float m_time = 1;
        [SerializeField]
        private bool m_repeart = true;

        public override void Reset()
        {
            m_timeCount = 0;
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }
        }

        public override bool RunAction(float deltaTime)
        {
            Vector3 temp = m_transform.position;
            // E.g. speed 2, dir (1, 1, 0) and deltaTime 0.5 move the transform one unit on both x
            // and y.
            float speed = m_speed * deltaTime;

            temp.x += speed * m_dir.x;
            temp.y += speed * m_dir.y;
            temp.z += speed * m_dir.z;

            m_transform.position = temp;

            if (m_repeart == false)
            {
                m_timeCount += deltaTime;

                if (m_timeCount >= m_time)
                {
                    m_timeCount = 0;
                    return false;
                }
            }

            return true;
        }
    }
}
