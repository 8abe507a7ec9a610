/*
 * Pauses and resumes the game by driving Time.timeScale, surviving scene loads so the same
 * instance keeps the scale saved at pause.
 */
using UnityEngine;

namespace Manager
{
    public class TimeManager : SingletonMonoBehaviour<TimeManager>
    {
        private bool m_isPose;
        private bool m_isSlowMotion;
        private float m_timeScaleBackup = 1.0f;

        protected override void Init()
        {
            DontDestroyOnLoad(gameObject);
        }

        public float timeScale
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }

        public bool isPose
        {
            get { return m_isPose; }
        }

        public void Pose(bool pause)
        {
            // Only a change of state acts, so a repeated Pose(true) cannot overwrite the saved
            // scale with zero; for example, 0.5 is saved and zeroed, then Pose(false) restores 0.5
            // and resets the backup to 1.
            if (!m_isPose && pause)
            {
                m_isPose = true;
                m_timeScaleBackup = timeScale;
                timeScale = 0.0f;
            }
            else if (m_isPose && !pause)
            {
                m_isPose = false;
                timeScale = m_timeScaleBackup;
                m_timeScaleBackup = 1.0f;
            }
        }
    }
}
