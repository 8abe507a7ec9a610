/*
 * Fires cnt2 groups of cnt1 bullets. Every group uses the same cnt1 spawn points, spaced evenly on
 * a circle of m_radius around pos and turned by angle. All bullets of one group travel at that
 * group's heading, degAngle2 * j + angle. With the defaults 5 and 10, each of five points releases
 * ten bullets 36 degrees apart, 50 in all.
 */
#define UNITY_CSHARP

using UnityEngine;

namespace Shot
{
    public class CircleCircleShot : ShotObject
    {
        [SerializeField]
        DifficultyParamsInt m_shotCount1 = new DifficultyParamsInt(5, 5, 5, 5);
        [SerializeField]
        DifficultyParamsInt m_shotCount2 = new DifficultyParamsInt(10, 10, 10, 10);

        [SerializeField]
        DifficultyParamsFloat m_radius = new DifficultyParamsFloat(0.5f, 0.5f, 0.5f, 0.5f);

        public override void Fire(Vector2 pos, float angle)
        {
            // Counts and radius are read per difficulty through m_difficulty.
            int cnt1 = m_shotCount1[m_difficulty];
            int cnt2 = m_shotCount2[m_difficulty];
            float degAngle1 = 360f / cnt1;
            float degAngle2 = 360f / cnt2;

            float x = 0;
            float y = 0;
            float bulletAngle = 0;
            float ringAngle = 0;

            for (int j = 0; j < cnt2; ++j)
            {
                // Angle shared by one ring, turned by the aim angle.
                ringAngle = degAngle2 * j + angle;
                for (int i = 0; i < cnt1; ++i)
                {
                    //弾を生成する。
                    bulletAngle = (degAngle1 * i + angle) * Mathf.Deg2Rad;
                    x = Mathf.Cos(bulletAngle) * m_radius[m_difficulty] + pos.x;
                    y = Mathf.Sin(bulletAngle) * m_radius[m_difficulty] + pos.y;

					// 弾を発射する
					Bullet prefabBullet = CreateBullet(m_bulletPrefab, new Vector2(x, y), ringAngle);
                }
            }
        }
    }
}
