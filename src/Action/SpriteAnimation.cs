/*
 * Steps a SpriteRenderer through a list of frames, each set after its own delay, and ends once the
 * last frame has been set.
 */
using UnityEngine;
using System;

namespace Action
{
    public class SpriteAnimation : ActionBase
    {
        [Serializable]
        class FrameData
        {
            public Sprite m_sprite = null;
            /// <summary>
            /// This is the number of seconds to wait before this frame's sprite is set, not how
            /// long the sprite stays.
            /// </summary>
            public float m_delay = 1.0f;
        }

        private int m_index = 0;

        private float m_timeCount = 0;

        [SerializeField]
        private FrameData[] m_frame = null;

        [SerializeField]
        private SpriteRenderer m_spriteRenderer = null;

        protected override void Awake()
        {
            base.Awake();
            if (m_spriteRenderer == null)
            {
                m_spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        public override void Reset()
        {
            m_timeCount = 0;
            m_index = 0;
        }

        public override bool RunAction(float deltaTime)
        {
            if (m_index < m_frame.Length)
            {
                m_timeCount += deltaTime;
                // The first sprite is only set after its delay, so with the default of 1 second
                // the renderer keeps its old sprite for a second.
                if (m_timeCount >= m_frame[m_index].m_delay)
                {
                    m_timeCount = 0;
                    m_spriteRenderer.sprite = m_frame[m_index].m_sprite;
                    m_index++;
                }
            }
            else
            {
                // The action ends on the run after the last frame is set, and that frame stays on
                // screen.
                return false;
            }
            return true;
        }
    }
}
