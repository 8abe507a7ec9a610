/*
 * Once the accumulated time reaches m_changeTime, switches the inherited screw speed and the
 * current difficulty's shot delay to new values, one time only. Every frame is still passed on to
 * the base trigger.
 */
using UnityEngine;

namespace Shot
{
    public class Byakuren_Trigger_No01 : TriggerScrewEx
    {
        //変更後の弾の回転速度
        [SerializeField] private float m_changeScrewSpeed = 600;
        //変更する速度のディレイ時間
        [SerializeField] private float m_changeDelay = 0.01f;

        //どれくらいの時間立ったら変更するか
        [SerializeField] private float m_changeTime = 2;

        //変更するまでの時間
        private float m_changeTimeCount = 0;

        private bool m_Byakuren_Trigger_No01OneTime = true;

        protected override void Trigger(float deltaTime)
        {
            m_changeTimeCount += deltaTime;

            // The one-time flag stops the change from repeating; after it the counter keeps
            // counting but is never checked again.
            if (m_changeTimeCount >= m_changeTime&& m_Byakuren_Trigger_No01OneTime)
            {
                m_changeTimeCount = 0;
                m_screwS = m_changeScrewSpeed;
                // Only the entry for the current difficulty is replaced.
                m_shotDelay[m_difficulty] = m_changeDelay;

                m_Byakuren_Trigger_No01OneTime = false;
            }

            base.Trigger(deltaTime);

        }
    }
}
