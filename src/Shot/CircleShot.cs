/*
 * Fires m_shotCount bullets from points spaced evenly on a circle of m_radius around pos, each
 * travelling outward along its own spoke.
 */
#define UNITY_CSHARP

using UnityEngine;

namespace Shot
{
    // 円形に弾を発射する
    public class CircleShot : ShotObject
    {
        [SerializeField]
        DifficultyParamsInt m_shotCount = new DifficultyParamsInt(10, 10, 10, 10);

        /// <summary>
        /// No initializer, so the radius values must come from the inspector.
        /// </summary>
        [SerializeField]
        DifficultyParamsFloat m_radius;

        [SerializeField]
        DifficultyParamsFloat m_angleOffset = new DifficultyParamsFloat(0, 0,0,0);

        public override void Fire(Vector2 pos, float angle)
        {
            int cnt = m_shotCount[m_difficulty];
            float degAngle = 360f / cnt;

            float x = 0;
            float y = 0;
            float bulletAngle = 0;
            float offset = m_angleOffset[m_difficulty];

            //弾を生成
            for (int i = 0; i < cnt; ++i)
            {
                // Spoke angle in radians. For 10 bullets with angle 90 and offset 0, the headings
                // are 90, 126, 162 and so on, 36 degrees apart. m_angleOffset turns the whole ring
                // per difficulty.
                bulletAngle = (degAngle * i + angle + offset) * Mathf.Deg2Rad;
                x = Mathf.Cos(bulletAngle) * m_radius[m_difficulty] + pos.x;
                y = Mathf.Sin(bulletAngle) * m_radius[m_difficulty] + pos.y;

              // 弾を発射する
              Bullet prefabBullet = CreateBullet(m_bulletPrefab, new Vector2(x, y), bulletAngle * Mathf.Rad2Deg);
            }
        }
    }
}
