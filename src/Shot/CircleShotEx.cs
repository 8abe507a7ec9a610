/*
 * Fires several bullets per spoke. m_shotCount spokes are spaced evenly around pos, and each spoke
 * fires m_shotCount2 bullets whose angles step by m_angleShift2. Each bullet starts on the circle
 * of m_radius at its own angle and travels outward along that angle, turned by angle and
 * m_angleOffset.
 */
#define UNITY_CSHARP

using UnityEngine;


namespace Shot
{
    public class CircleShotEx : ShotObject
    {
        [SerializeField]
        DifficultyParamsInt m_shotCount = new DifficultyParamsInt(10, 10, 10, 10);
        [SerializeField]
        DifficultyParamsInt m_shotCount2 = new DifficultyParamsInt(1, 1, 1, 1);

        [SerializeField]
        DifficultyParamsFloat m_angleShift2 = new DifficultyParamsFloat(1f, 1f, 1f, 1f);

        [SerializeField]
        DifficultyParamsFloat m_radius;

        [SerializeField]
        DifficultyParamsFloat m_angleOffset = new DifficultyParamsFloat(0, 0, 0, 0);

        public override void Fire(Vector2 pos, float angle)
        {
            int cnt = m_shotCount[m_difficulty];
            int cnt2 = m_shotCount2[m_difficulty];
            // 360 divided by the spoke count; 10 spokes gives 36 degrees.
            float degAngle = 360f / cnt;

            float x = 0;
            float y = 0;
            float bulletAngle = 0;
            float offset = m_angleOffset[m_difficulty];

            for (int i = 0; i < cnt; ++i)
            {
                //弾を生成
                for (int j = 0; j < cnt2; ++j)
                {
                    // The spoke angle is converted to radians before j * m_angleShift2 is added,
                    // so the shift is in radians. With the default 1, each extra bullet is about
                    // 57.3 degrees further round; on spoke 0, j = 2 gives 2 rad ≈ 114.6 degrees.
                    bulletAngle = (degAngle * i + angle + offset) * Mathf.Deg2Rad + (j * m_angleShift2[m_difficulty]);
                    x = Mathf.Cos(bulletAngle) * m_radius[m_difficulty] + pos.x;
                    y = Mathf.Sin(bulletAngle) * m_radius[m_difficulty] + pos.y;

					// 弾を発射する
					Bullet prefabBullet = CreateBullet(m_bulletPrefab, new Vector2(x, y), bulletAngle * Mathf.Rad2Deg);
                }
            }
        }
    }
}
