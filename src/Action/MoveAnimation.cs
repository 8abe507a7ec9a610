/*
 * Each update compares the transform's position with the previous update's and turns the change
 * into Animator bools, one per direction. A bool is true while the object moved more than m_range
 * on that axis since the last update. The action never finishes on its own, and empty parameter
 * names are skipped.
 */
using System;
using UnityEngine;

namespace Action
{
    public class MoveAnimation : ActionBase
    {
        /// <summary>
        /// Bit flags let one value hold a horizontal and a vertical direction together; no
        /// parameter reads Wait.
        /// </summary>
        [FlagsAttribute]
        private enum MotionState
        {
            Wait = 1,
            Left = 2,
            Right = 4,
            Up = 8
,            Down = 16
        };
        private Vector3 m_oldPosition;

        [SerializeField]
        private string m_leftAnimationName;
        [SerializeField]
        private string m_rightAnimationName;
        [SerializeField]
        private string m_upAnimationName;
        [SerializeField]
        private string m_downAnimationName;

        private MotionState m_motionState = MotionState.Wait;

        [SerializeField]
        private Animator m_animator;
        [SerializeField]
        private Transform m_transform;
        /// <summary>
        /// Smallest change per update, in world units, that counts as movement on an axis.
        /// </summary>
        [SerializeField]
        private float m_range = 0.005f;

        protected override void Awake()
        {
            base.Awake();

            if (m_transform == null)
            {
                m_transform = GetComponent<Transform>();
            }

            m_oldPosition = m_transform.position;

            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
        }

        public override bool RunAction(float deltaTime)
        {
            Vector3 temp = m_transform.position;

            // The state is rebuilt every update, so a direction's bool turns false on the first
            // update the object stops moving that way.
            m_motionState = MotionState.Wait;

            if (temp.x - m_oldPosition.x > m_range)
            {
                m_motionState |= MotionState.Right;
            }
            else if (temp.x - m_oldPosition.x < -m_range)
            {

                m_motionState |= MotionState.Left;
            }

            if (temp.y - m_oldPosition.y > m_range)
            {
                m_motionState |= MotionState.Up;
            }
            else if (temp.y - m_oldPosition.y < -m_range)
            {
                m_motionState |= MotionState.Down;
            }

            // Storing the position after the comparison makes the next update measure only the
            // motion since this one.
            m_oldPosition = m_transform.position;

            MotionUpdate();

            return true;
        }

        private void MotionUpdate()
        {
            // Nothing is set while the Animator is not initialized; the bools are written again on
            // the next update anyway.
            if (m_animator.isInitialized)
            {
                if (m_leftAnimationName.Length > 0)
                {
                    m_animator.SetBool(m_leftAnimationName, (m_motionState & MotionState.Left) > 0);
                }

                if (m_rightAnimationName.Length > 0)
                {
                    m_animator.SetBool(m_rightAnimationName, (m_motionState & MotionState.Right) > 0);
                }

                if (m_upAnimationName.Length > 0)
                {
                    m_animator.SetBool(m_upAnimationName, (m_motionState & MotionState.Up) > 0);
                }

                if (m_downAnimationName.Length > 0)
                {
                    m_animator.SetBool(m_downAnimationName, (m_motionState & MotionState.Down) > 0);
                }
            }
        }
    }
}
