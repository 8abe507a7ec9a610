/*
 * Fires bullets in two phases that advance by one step on each Fire call. In the first phase, two
 * bullets fly at an angle gap that shrinks by linear interpolation from 360 degrees toward
 * m_range. Once the interpolation parameter m_t reaches 1, m_narrowDone switches to the second
 * phase. There, a fan of three bullets spanning m_range sweeps back and forth around the firing
 * angle. The fields m_t, m_nowRange, m_ang and m_waveDir carry the pattern from one call to the
 * next.
 */
using UnityEngine;

namespace Shot
{
    public class Byakuren_Shot_No07 : ShotObject
    {
        private const int SHOT_COUNT_1 = 2;
        private const int SHOT_COUNT_2 = 3;
        private const int SHOT_RANGE_1 = 360;

        //フラグ
        private bool m_narrowDone = false;
        //線形補間させる変数
        private float m_t = 0;
        //移動した回数
        private float m_ang = 0;
        //今のレンジ
        private float m_nowRange = SHOT_RANGE_1;
        //線形補完までの下がりスピード
        [SerializeField] private float m_countUp = 0.01f;
        //移動するときの幅
        [SerializeField] private float m_range = 60;
        //移動する回数
        [SerializeField] private float m_waveAngle = 20;
        //移動するスピード
        [SerializeField] private float m_waveSpeed = 1;
        //移動する方向
        [SerializeField] private float m_waveDir = 1;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Fire(Vector2 pos, float angle)
        {

            if (!m_narrowDone)
            {
                for (int i = 0; i < SHOT_COUNT_1; i++)
                {
                    // With two bullets, i is 0 and 1, so the offsets are -0.5 and +0.5 times
                    // m_nowRange; a range of 60 gives angle-30 and angle+30.
                    Bullet bullet = CreateBullet(m_bulletPrefab, pos, angle + (m_nowRange * ((i / 1f) - 0.5f)));
                }

                // With m_countUp at 0.01 it takes 100 calls for m_t to reach 1, and Lerp clamps t
                // so the range settles exactly on m_range.
                m_t += m_countUp;
                m_nowRange = Mathf.Lerp(SHOT_RANGE_1, m_range, m_t);
                if (m_t >= 1.0f)
                {
                    m_narrowDone = true;
                }
            }
            //最初のフラグが経ったら 
            else
            {
                for (int i = 0; i < SHOT_COUNT_2; i++)
                {
                    // i/2 - 0.5 gives -0.5, 0 and +0.5, so with m_range 60 and m_ang 0 the bullets
                    // go to angle-30, angle and angle+30.
                    Bullet bullet = CreateBullet(m_bulletPrefab, pos, m_ang + angle + (m_range * (((float)i / 2) - 0.5f)));
                }

                m_ang += (m_waveSpeed * m_waveDir);
                
                // The sweep turns back at plus or minus m_waveAngle; with speed 1 and angle 20,
                // m_ang climbs 0 to 20, falls to -20, then climbs again.
                if (m_ang >= m_waveAngle)
                {
                    m_waveDir = -1;
                }
                else if(m_ang <= -m_waveAngle)
                {
                    m_waveDir = 1;
                }
            }
        }
    }
}
