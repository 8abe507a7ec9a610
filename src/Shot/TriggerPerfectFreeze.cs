/*
 * Runs a three-step cycle held in m_seq, with m_timeCount as the time spent in the current step.
 * Step 0 fires a burst of rapid shots at random angles. Step 1 waits, then sets the shared
 * PFBullet.Freeze flag. Step 2 releases the flag after a while, and Fire returns true only on that
 * call. Destroying the trigger clears the freeze flag.
 */
using UnityEngine;

namespace Shot
{
    public class TriggerPerfectFreeze : TriggerObject
    {
        [SerializeField] private DifficultyParamsFloat m_maxRange = new DifficultyParamsFloat(360, 360, 360, 360);
        [SerializeField] private DifficultyParamsFloat m_minRange = new DifficultyParamsFloat(0, 0, 0, 0);
        [SerializeField] private DifficultyParamsFloat m_rapidCount = new DifficultyParamsFloat(5, 5, 5, 5);
        [SerializeField] private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.2f, 0.2f, 0.2f, 0.2f);
        [SerializeField] private DifficultyParamsFloat m_rapidAngleShift;
        [SerializeField] private DifficultyParamsFloat m_freezeTime1 = new DifficultyParamsFloat(1, 1, 1, 1);
        [SerializeField] private DifficultyParamsFloat m_freezeTime2 = new DifficultyParamsFloat(2, 2, 2, 2);
        [SerializeField] private int m_seedOffset;
        private MyRandom m_random = new MyRandom();

        /// <summary>
        /// 連射回数
        /// </summary>
        private int m_shotCount = 0;
        /// <summary>
        /// 退避処理用シーケンス
        /// </summary>
        private int m_seq = 0;
        /// <summary>
        /// 連射時に変化させる角度
        /// </summary>
        private float m_rapidRotate = 0.0f;
        /// <summary>
        /// 経過時間
        /// </summary>
        private float m_timeCount = 0;

        protected override void Awake()
        {
            base.Awake();

            // Adding m_seedOffset to the game manager seed gives each trigger its own sequence
            // from a common base.
            m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
        }

        protected override void OnDestroyEx()
        {
            PFBullet.Freeze = false;
        }

        protected override bool Fire(float deltaTime)
        {
            float minRange = m_minRange[m_difficulty];
            float maxRange = m_maxRange[m_difficulty];
            // A random angle is drawn on every call, including the waiting steps, so the generator
            // advances each frame whether or not a shot fires.
            float fireAngle = m_random.GetFloat(minRange, maxRange);

            m_timeCount += deltaTime;

            switch (m_seq)
            {
                // 連射
                case 0:
                    // The first shot of a burst also waits one m_rapidDelay.
                    if (m_timeCount >= m_rapidDelay[m_difficulty])
                    {
                        PFBullet.Freeze = false;
                        m_timeCount = 0;

                        m_soundPlayer.playSE(m_shotSEName);
                        // The final angle is the random draw plus the accumulated burst shift plus
                        // the inherited m_rotate.
                        m_shot.Fire(m_transform.position, fireAngle + m_rapidRotate + m_rotate);
                        m_rapidRotate += m_rapidAngleShift[m_difficulty];
                        // Resetting after a full turn keeps the shift inside -360 to 360; with a
                        // shift of 25, 350 becomes 375 and is reset to 0.
                        if (m_rapidRotate >= 360.0f || m_rapidRotate <= -360.0f)
                        {
                            m_rapidRotate = 0.0f;
                        }
                        ++m_shotCount;
                        // With a count of 5, the fifth shot ends the burst and moves to the wait
                        // step.
                        if (m_rapidCount[m_difficulty] <= m_shotCount)
                        {
                            m_shotCount = 0;
                            m_seq = 1;
                        }
                    }
                    break;
                case 1:
                    // Bullets stay unfrozen for m_freezeTime1 after the last shot of the burst.
                    if (m_timeCount >= m_freezeTime1[m_difficulty])
                    {
                        m_timeCount = 0;
                        PFBullet.Freeze = true;
                        m_seq = 2;
                    }
                    break;
                case 2:
                    // The freeze lasts m_freezeTime2; then it is lifted, the cycle restarts at the
                    // burst, and true is returned once.
                    if (m_timeCount >= m_freezeTime2[m_difficulty])
                    {
                        m_timeCount = 0;
                        m_timeCount = 0;
                        PFBullet.Freeze = false;
                        m_seq = 0;
                        return true;
                    }
                    break;
            }
            return false;
        }
    }
}
