/*
 * Each update moves a transform part of the way toward a target on x and/or y, keeping m_space
 * away on the side the target last moved from. With m_repeat it follows without end; otherwise it
 * finishes after m_time seconds of following. Nothing moves and no time counts while the target is
 * null.
 */
using System;
using System.Security;
using UnityEngine;

namespace Action
{
    public class Follow : ActionBase
    {
        private float m_timeCount = 0;
   
        private Vector3 m_oldPosition;
        [SerializeField]
        private Vector3 m_space;
        [SerializeField]
        private bool m_x = false;
        [SerializeField]
        private bool m_y = false;

        private float m_dirX = 0;
        private float m_dirY = 0;
        [SerializeField]
        protected Transform m_followTarget;
        [SerializeField]
        protected Transform m_transform;
        [SerializeField]
        private float m_inertia = 1;
        [SerializeField]
        private float m_time = 1;
        [SerializeField]
        private bool m_repeat = true;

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
            Vector3 moveTemp = Vector3.zero;
            // Fraction of the remaining gap closed this update; e.g. m_inertia 5 at deltaTime 0.02
            // closes 10%, and a product of exactly 1 lands on the goal.
            float inertia = m_inertia * deltaTime;

            if (m_followTarget != null)
            {
                if (m_x)
                {
                    // The goal is the target's x plus m_space.x times the last direction sign, so
                    // with a positive space the follower trails behind a target moving left or
                    // right.
                    moveTemp.x = (m_followTarget.position.x + m_space.x * m_dirX - temp.x) * inertia;
                    temp.x += moveTemp.x;
                }

                if (m_y)
                {
                    moveTemp.y = (m_followTarget.position.y + m_space.y * m_dirY - temp.y) * inertia;
                    temp.y += moveTemp.y;
                }

                m_transform.position = temp;

                if (m_repeat == false)
                {
                    m_timeCount += deltaTime;

                    if (m_timeCount >= m_time)
                    {
                        m_timeCount = 0;
                        return false;
                    }
                }

                // Direction signs come from the target's motion since the previous update, and an
                // axis with no motion keeps its last sign. Signs start at 0, so the first goal has
                // no offset.
                if (m_oldPosition.x - m_followTarget.position.x > 0)
                {
                    m_dirX = 1;
                }
                else if (m_oldPosition.x - m_followTarget.position.x < 0)
                {
                    m_dirX = -1;
                }

                if (m_oldPosition.y - m_followTarget.position.y > 0)
                {
                    m_dirY = 1;
                }
                else if (m_oldPosition.y - m_followTarget.position.y < 0)
                {
                    m_dirY = -1;
                }

                m_oldPosition = m_followTarget.position;
            }

            return true;
        }
    }
}
